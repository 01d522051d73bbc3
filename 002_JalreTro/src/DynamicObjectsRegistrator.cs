/*
 * Dynamic objects are keyed by GetId. The base return values are dropped, so a duplicate key is
 * ignored without any signal.
 */
using UnityEngine;

public class DynamicObjectsRegistrator : RegisterManagerModuleBase<DynamicObject> {
    public void Register(DynamicObject d) {
        Register(d.GetId(), d);
    }
    public void Unregister(DynamicObject d) {
        Unregister(d.GetId());
    }
}
