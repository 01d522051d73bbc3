/*
 * This registry gives a merged view of the dynamic and static object registries on the same
 * GameObject. The combined array lists dynamic objects before static ones. Lookup by key tries the
 * static registry first and then the dynamic one.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class AllObjectsRegistrator : RegisterManagerModuleBase<ObjectBase> {
    public override ObjectBase[] GetObjectsArrayCopy() {
        List<ObjectBase> r = new List<ObjectBase>();

        r.AddRange(GetComponent<DynamicObjectsRegistrator>().GetObjectsArrayCopy());
        r.AddRange(GetComponent<StaticObjectsRegistrator>().GetObjectsArrayCopy());

        return r.ToArray();
    }
    public override ObjectBase GetObjectByKey(string key) {
        StaticObject sO = GetComponent<StaticObjectsRegistrator>().GetObjectByKey(key);
        if (sO != null) {
            return sO;
        }

        return GetComponent<DynamicObjectsRegistrator>().GetObjectByKey(key);
    }
}
