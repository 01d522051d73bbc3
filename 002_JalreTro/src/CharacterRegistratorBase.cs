/*
 * Characters are keyed by the id of their DynamicObject component, and unregistering uses the same
 * id, so the id must not change while a character is registered.
 */
using UnityEngine;

public class CharacterRegistratorBase : RegisterManagerModuleBase<CharacterBase> {
    public virtual bool Register(CharacterBase d) {
        return Register(d.GetComponent<DynamicObject>().GetId(), d);
    }
    public virtual bool Unregister(CharacterBase d) {
        return Unregister(d.GetComponent<DynamicObject>().GetId());
    }
}
