/*
 * Scene camera controller, reachable through a static Instance, that adds game hooks to the shared
 * camera base. It routes save and load steps to whichever mover component is attached and starts
 * floor switches by swapping in a floor mover. It also refreshes physics bodies under configured
 * transforms, and the drag mover calls its continuous refresh on every camera displacement.
 */
using UnityEngine;

public class CameraControll : CameraControllBase
{
	public static CameraControll Instance;

	[SerializeField] protected float m_SwitchSpeed = 1;
	[SerializeField] protected Transform m_ButtonsParent;
	[SerializeField] protected Transform[] m_MomentalAutoRefreshTransforms;
	[SerializeField] protected Transform[] m_ContinuesAutoRefreshTransforms;

	protected override void Awake()
	{
		this.InstanceStart(ref Instance);
		base.Awake();
	}

	protected override void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}
	public Transform GetButtonsParent() { return m_ButtonsParent; }
	public override void SetLocalPosition(Vector3 position)
	{
		// Keeps the camera's current depth, so callers only choose x and y.
		position.z = m_Camera.transform.localPosition.z;
		base.SetLocalPosition(position);
	}
    public bool IsInSelectorArea(Vector3 WorlsPos)
    {
		if(!CharacterSelection.Instance.IsOpened()) return false;
		// Compares the point's screen height as a fraction of Screen.height with 0.3: on a
		// 1000-pixel-high screen a point at y 250 gives 0.25 and counts as inside.
		bool isInRandomArea = m_Camera.WorldToScreenPoint(WorlsPos).y / Screen.height < 0.3f;
		return isInRandomArea;
    }

    public override void PreLoad()
	{
		InputProcess.Instance.EnableInputs(true);
		CameraFloorer floorer = GetComponent<CameraFloorer>();
		FloorsManager.Instance.EnableSingleFloor(floorer.GetCurrentFloor());
	}
	public override void PostSave()
	{
        GetComponent<CameraMoverBase>().PostSave();
	}
	public override void PreSave()
	{
		GetComponent<CameraMoverBase>().PreSave();
		TopsManager.Instance.Set(false, "camera");
	}

	public void SwitchFloor(int floor, float position, bool instant)
    {
        // Reuses the first character of the current stage name and appends the new floor, so a
        // stage named A2 switched to floor 3 becomes A3. A position of int.MaxValue skips ending
        // and restarting the log stage; with no stage logged yet (a start without the intro)
        // there is none to rename.
        if (alvitroLog.cacheLogStack.Count > 0)
        {
            alvitroLog.alvitroLevelLog stage = alvitroLog.cacheLogStack.Peek();
            string stageName = stage.stage_name.Substring(0, 1) + floor.ToString();
            if (!stageName.Equals(stage.stage_name) && position != int.MaxValue)
            {
                alvitroLog.LogStageEnd(true);
                alvitroLog.LevelLog(stageName.Substring(0, 1) + floor.ToString(), "0", true);
            }
        }

        // ChangeMover replaces whatever mover is attached, so any drag or point movement in
        // progress ends here.
        ChangeMover<CameraFloorMover>().SwitchFloor(floor, position, instant, m_SwitchSpeed);
	}

	public void RefreshMomentalPhysics()
	{
        PhysicsButtons.Instance.RefreshButtons();

        foreach (var t in m_MomentalAutoRefreshTransforms)
		{
            StaticRunChilds<PhysicsBody>(t, (b) => b.Refresh());
		}
	}

	public void RefreshContinuesPhysics()
    {
        foreach (var t in m_ContinuesAutoRefreshTransforms)
        {
            StaticRunChilds<PhysicsBody>(t, (b) => b.Refresh());
        }
    }
}
