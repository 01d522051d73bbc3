/*
 * Transforms are keyed by the string form of their hash code, so unregistering needs the same
 * Transform.
 */
using UnityEngine;

public class SnakeDragonLairRegistrator : RegisterManagerModuleBase<Transform> {
    public void Register(Transform d) {
        Register(d.GetHashCode().ToString(), d);
    }
    public void Unregister(Transform d) {
        Unregister(d.GetHashCode().ToString());
    }
}
