/*
 * The generic string-keyed registry behind every registrator. The first object added for a key
 * stays, and a later Register with that key returns false. GetObjects returns the live dictionary.
 * GetObjectsArrayCopy returns a snapshot that can be iterated while registrations change. A
 * missing key returns default(T).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RegisterManagerModuleBase<T> : AdvancedMonoBehaviour {
    protected Dictionary<string, T> m_ObjectsDic = new Dictionary<string, T>();

    public virtual bool Register(string key, T o) {
        if (!m_ObjectsDic.ContainsKey(key)) {
            m_ObjectsDic[key] = o;
            return true;
        }
        return false;
    }
    public virtual bool Unregister(string key) {
        return m_ObjectsDic.Remove(key);
    }
    public virtual Dictionary<string, T> GetObjects() {
        return m_ObjectsDic;
    }
    public virtual T[] GetObjectsArrayCopy() {
        return m_ObjectsDic.Values.ToArray();
    }
    public virtual T GetObjectByKey(string key) {
        T r;
        if (!m_ObjectsDic.TryGetValue(key, out r)) {
            return default(T);
        }
        return r;
    }
}
