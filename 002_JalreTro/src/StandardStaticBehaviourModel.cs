/*
 * Model for objects that only react to input, using the static placement model. It shares one
 * static table across instances and copies it on the first Add. GetState returns null, so nothing
 * is saved.
 */
using System.Collections.Generic;
using UnityEngine;

public class StandardStaticBehaviourModel : BehaviourModelBase {

    protected static Dictionary<string, System.Type> m_DefaultStaticModels = new Dictionary<string, System.Type> {
        { "InputDown", typeof(StandardStaticPlacementModelBase) }
    };
    public StandardStaticBehaviourModel() {
        m_Creators = m_DefaultStaticModels;
    }
    public override void Add(string key, System.Type t, PlacementModelBaseParams prm = null) {
        // Reference equality detects the shared table, so only the first Add on an instance makes
        // the copy.
        if (m_Creators == m_DefaultStaticModels)
            m_Creators = new Dictionary<string, System.Type>(m_DefaultStaticModels);
        base.Add(key, t, prm);
    }
    public override StateMicroSaveData GetState() {
        return null;
    }
}
