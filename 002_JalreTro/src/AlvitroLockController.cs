/*
 * At Start, collects every active transform under this object, itself included, whose name is
 * exactly "AlvitroLock", and hides them when the account has bought area "D"; unbought, they stay shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlvitroLockController : MonoBehaviour {
    public List<GameObject> alvitroLocks;

    // Start is called before the first frame update
    void Start() {
        Transform[] ts = this.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in ts)
        {
            if (t.gameObject.name == "AlvitroLock") {
                // Appends to the inspector list, so entries already assigned there are kept and
                // the same lock can end up listed twice.
                alvitroLocks.Add(t.gameObject);
            }
        }
        AlvitroLockAuth(true);
    }

    private void OnDestroy() {
    }

    private void AlvitroLockAuth(bool flag) {
        flag = ValraDex.AlvitroHelper.GetInnerIAPPremiumAccount("D");
        foreach (var alvitroLock in alvitroLocks)
        {
            alvitroLock.SetActive(!flag);
        }
    }
}
