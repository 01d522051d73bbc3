/*
 * Keeps one active placement model at a time, created by reflection from a table of keys to types,
 * with optional fixed parameters per key. CreatePlacementModel destructs the current model, then
 * creates, parents, parameterises and constructs the new one. A session lock string lets one
 * caller stop others from swapping models. Saving stores the key and the model's state string, and
 * loading rebuilds the model from that key and applies the string.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public class BehaviourModelBase : InteractableObject {

    /// <summary>
    /// Maps each key to a model type, which needs a public parameterless constructor for Activator.
    /// </summary>
    protected Dictionary<string, System.Type> m_Creators = new Dictionary<string, System.Type>();
    /// <summary>
    /// Fixed parameters per key, passed through SetCtrParameters and separate from the per-call
    /// parameters.
    /// </summary>
    protected Dictionary<string, PlacementModelBaseParams> m_Params = new Dictionary<string, PlacementModelBaseParams>();
    protected PlacementModelBase m_PlacementModel;
    protected string m_CurModelType;
    /// <summary>
    /// Empty means unlocked.
    /// </summary>
    protected string m_LockerString = string.Empty;

    public virtual void Add(string key, System.Type t, PlacementModelBaseParams prm = null) {
        // A repeated key replaces the earlier type; a null prm leaves any stored parameters for
        // that key unchanged.
        m_Creators[key] = t;
        if (prm != null)
            m_Params[key] = prm;
    }
    public string GetLockSession() {
        return m_LockerString;
    }
    public bool LockBySession(string session) {
        // The lock is granted when free or already held by the same session; for example, while A
        // holds it, LockBySession with B returns false.
        if (m_LockerString == string.Empty || m_LockerString == session) {
            m_LockerString = session;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only the holder can unlock, or anyone when it is already free.
    /// </summary>
    public bool UnLockBySession(string session) {
        if (m_LockerString == string.Empty || m_LockerString == session) {
            m_LockerString = string.Empty;
            return true;
        }
        return false;
    }
    public void UnLockForced() {
        m_LockerString = string.Empty;
    }
    protected override void OnDestroy() {
        if (m_PlacementModel != null) {
            m_PlacementModel.Destruct();
            m_PlacementModel = null;
        }
    }
    public virtual PlacementModelBase CreatePlacementModel(string type = "", string session = "", PlacementModelBaseParams parameters = null) {
        // A caller with an empty session succeeds only while unlocked, and the holder's session
        // always passes.
        if (m_LockerString == session || m_LockerString == string.Empty) {
            if (m_PlacementModel != null) {
                m_PlacementModel.Destruct();
                m_PlacementModel = null;
            }
            // The key is recorded even when unknown; an unknown key, such as the empty string in
            // the shown tables, leaves no model and returns null.
            m_CurModelType = type;
            System.Type v;
            if (m_Creators.TryGetValue(type, out v)) {
                m_PlacementModel = (PlacementModelBase)System.Activator.CreateInstance(v);
                if (m_PlacementModel != null) {
                    m_PlacementModel.SetParent(this);
                    m_PlacementModel.SetParameters(parameters);
                    PlacementModelBaseParams prm = null;
                    m_Params.TryGetValue(type, out prm);
                    m_PlacementModel.SetCtrParameters(prm);
                    m_PlacementModel.Construct();
                }
            }
            
            return m_PlacementModel;
        }
        return null;
    }
    public PlacementModelBase GetCurModel() {
        return m_PlacementModel;
    }
    public string GetCurModelType() {
        return m_CurModelType;
    }
    public override void ResetState() {
        if (m_PlacementModel != null) {
            m_PlacementModel.InstantFinalization();
            m_PlacementModel.Destruct();
        }
        m_PlacementModel = null;
        m_CurModelType = string.Empty;
        UnLockForced();
        CreatePlacementModel(string.Empty, string.Empty);
    }
    public void InstantFinalization() {
        if (m_PlacementModel != null)
            m_PlacementModel.InstantFinalization();
    }
    /// <summary>
    /// Before saving, the model finishes at once and DynamicPosition components are given PreSave
    /// through Run.
    /// </summary>
    public override void PreSave() {
        if(m_PlacementModel != null) {
            m_PlacementModel.InstantFinalization();
            Run<DynamicPosition>((dp) => {
                dp.PreSave();
            });
        }
    }
    public override StateMicroSaveData GetState() {
        var data = new BehaviourModelBaseMicroSaveData();
        data.Model = m_CurModelType;
        // ModelParameters stays null when there is no model.
        if (m_PlacementModel != null)
            data.ModelParameters = m_PlacementModel.GetState();
        return data;
    }
    public override void ApplyState(StateMicroSaveData data) {
        // Other save data types are ignored.
        if(data is BehaviourModelBaseMicroSaveData) {
            var bmData = (BehaviourModelBaseMicroSaveData)data;
            // Created under the empty session, so while another session holds the lock this
            // returns null and nothing is applied.
            var model = CreatePlacementModel(bmData.Model, string.Empty);
            if (model != null)
                model.ApplyState(bmData.ModelParameters);
        }
    }
    [Button("Show type")]
    protected void ShowType() {
        Debug.Log("Placement model " + m_CurModelType + " " + m_PlacementModel);
    }
}
