/*
 * Opens or closes a set of floor locks for one paid area. It re-checks every time the SDK raises
 * its auth event while this object is enabled.
 */
using UnityEngine;
using ValraDex;

public class AlvitroFloorLockController : MonoBehaviour
{
    public GameObject[] floorLocks;

    public string alvitroIAPAreaID = "";

    private void OnEnable() {

        // The handler is subscribed before the immediate check so that later premium changes reach
        // it; OnDisable removes it again.
        AlvitroHelper.AuthEvent += AlvitroFloorLockAuth;
        AlvitroFloorLockAuth(AlvitroHelper.GetInnerIAPPremiumAccount(alvitroIAPAreaID));
    }

    private void OnDisable()
    {
        AlvitroHelper.AuthEvent -= AlvitroFloorLockAuth;
    }
    
    public void AlvitroFloorLockAuth(bool flag) {
        // The incoming flag is replaced by the area's own premium state, so every caller gets the
        // same result for alvitroIAPAreaID.
        flag = AlvitroHelper.GetInnerIAPPremiumAccount(alvitroIAPAreaID);

        foreach (var item in floorLocks)
        {
            // Inactive children are included; unlocked floors get a capsule radius of 0 and locked
            // floors 6.
            var physics = item.GetComponentsInChildren(typeof(PhysicsCapsule), true);
            foreach (PhysicsCapsule var in physics) {
                if (flag) {
                    var.SetRadius(0);
                }
                else {
                    var.SetRadius(6);
                }
            }
            
            // The first child shows only while the floor is locked; locks with no children skip
            // this step.
            if(item.transform.childCount != 0) {
                item.transform.GetChild(0)?.gameObject.SetActive(!flag);
            }
        }
    }
}
