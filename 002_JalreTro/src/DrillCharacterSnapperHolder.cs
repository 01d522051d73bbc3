/*
 * Seats a character on the drill and keeps it lined up while it rides. CanSnap always refuses, so
 * a snap reaches SnapSilent only through direct calls. A snap switches the behaviour model to
 * "DrillGravity", disables the serialized snapper body and resumes the drill's two audio loops;
 * Release undoes each step and switches to "PostDrag". While anything is held, a coroutine
 * re-positions the snap transforms every frame.
 */
using UnityEngine;

public class DrillCharacterSnapperHolder : SnapperHolderAnimation
{
    [SerializeField]
    protected Vector3 m_Displacement;
    [SerializeField]
    protected PhysicsBody m_SnapperBody;
    [SerializeField]
    protected GroundDrill m_GroundDrill;

    public override bool CanSnap(Snapper snapper)
    {
        return false;
    }

    protected override void SnapSilent(Snapper snapper)
    {
        base.SnapSilent(snapper);
        this.Run<BehaviourModelBase>(c => c.CreatePlacementModel("DrillGravity"));
        StartSync();
        // The hash-code string is the key for EnableBy, and Release passes the same key to undo
        // it.
        m_SnapperBody.EnableBy(false,GetHashCode().ToString());
        m_GroundDrill.GetDrillAudio()?.Pause(false);
        m_GroundDrill.GetDrillSmashLoopAudio()?.Pause(false);
    }

    public override void Release(Snapper snapper)
    {
        base.Release(snapper);
        m_SnapperBody.EnableBy(true, GetHashCode().ToString());
        m_GroundDrill.GetDrillAudio()?.Pause(true);
        m_GroundDrill.GetDrillSmashLoopAudio()?.Pause(true);
        this.Run<BehaviourModelBase>(c => c.CreatePlacementModel("PostDrag"));
    }

    protected void OnEnable()
    {
        // Deactivating a GameObject stops its coroutines, so the sync loop is restarted here if a
        // snapper is still held.
        if (GetAnySnappedSnapper() != null)
        {
            StartSync();
        }
    }

    protected void StartSync()
    {
        // Stopping first keeps repeated snaps from running two sync loops at once.
        StopAllCoroutines();
        StartCoroutine(SyncMethod());
    }

    protected System.Collections.IEnumerator SyncMethod()
    {
        while (true)
        {
            var snapper = GetAnySnappedSnapper();
            if (snapper != null)
            {
                snapper.GetParentObject().Run<CharacterScelet>(s =>
                {
                    var leftPos = s.m_LeftTrigger.transform.position;
                    var charPos = snapper.GetParentObject().transform.position;
                    // Example: character at y 2.0 and left trigger at y 1.4 give dif 0.6, so each
                    // snap transform sits at local (0, 0.6, 0) plus m_Displacement.
                    var dif = charPos.y - leftPos.y;
                    foreach (var tr in m_SnapTransforms)
                    {
                        tr.localPosition = new Vector3(0, dif, 0) + m_Displacement;
                    }
                });
            }
            // The loop never exits and does nothing while the holder is empty.
            yield return null;
        }
    }
}
