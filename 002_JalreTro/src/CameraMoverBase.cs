/*
 * Common base for camera movers. It provides empty input hooks that the drag movers override, and
 * a save step that parks the camera at the current floor's base height and afterwards restores the
 * stored position. Only one mover is attached at a time, swapped through ChangeMover.
 */
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;

public class CameraMoverBase : AdvancedMonoBehaviour
{
    virtual public void ProcessCameraInputsUp() { ; }
    virtual public void ProcessCameraInputsDown(Vector2 position) { ; }
    virtual public void ProcessCameraInputsHold(Vector2 position) { ; }
    virtual public void StopCameraInertion() { ; } 
    virtual public void ProcessDragToEgdes(Vector2 v, float ec) { ; }

    private Vector3 m_PreSavePosition;
    public virtual void PreSave()
    {
        CameraControllBase camcontroll = GetComponent<CameraControllBase>();
        Vector3 pos = camcontroll.GetLocalPosition();
        m_PreSavePosition = pos;
        CameraFloorer floorer = GetComponent<CameraFloorer>();
        // The position is stored before this change so PostSave can put the camera back.
        // Subclasses that override PostSave with an empty body leave the camera at the parked
        // position.
        pos.y = floorer.GetCurrentFloorRect().y + camcontroll.GetInitialOrthoSize();
        pos = floorer.LimitPositionForCamera(pos, false);
        camcontroll.SetLocalPosition(pos);
    }

    public virtual void PostSave()
    {
        GetComponent<CameraControllBase>().SetLocalPosition(m_PreSavePosition);
    }

    protected Vector3 GetLocalPosition() { return GetComponent<CameraControllBase>().GetLocalPosition(); }
    protected virtual void DisplaceCamera(Vector3 to, float speed)
    {
        CameraControll cc = GetComponent<CameraControll>();
        Vector3 from = cc.GetLocalPosition();
        to.z = from.z;
        // Moves at most |speed| units toward the target per call, never past it, and keeps the
        // current depth.
        Vector3 anglePosition = Vector3.MoveTowards(from, to, Mathf.Abs(speed));
        cc.SetLocalPosition(anglePosition);
    }
}
