/*
 * Tracks the enabled vibration entities in a set and keeps a repeating vibration pattern running
 * while at least one is present, cancelling it once none remain. Register and Unregister call
 * Refresh only when the App vibration setting is on and the set actually changed.
 */
using System.Collections.Generic;
using UnityEngine;

public class VibrateManager : AdvancedMonoBehaviour {

    public static VibrateManager Instance;

    protected HashSet<VibrateEntity> m_Objects = new HashSet<VibrateEntity>();

    protected void Awake() { InstanceStart(ref Instance); }
    protected void OnDestroy() { InstanceStop(ref Instance); }

    public void Register(VibrateEntity o) {
        // While vibration is off nothing is added, so entities enabled during that time are not
        // counted later.
        if (App.Instance.Vibration && m_Objects.Add(o))
            Refresh();
    }
    public void Unregister(VibrateEntity o) {
        if (m_Objects.Remove(o) && App.Instance.Vibration)
            Refresh();
    }
    public void Refresh() {
        if (App.Instance.Vibration && m_Objects.Count > 0) {
            Vibration.Vibrate(new long[] { 1, 900, 1, 900 }, 2);
        } else
            Vibration.Cancel();
    }

}
