/*
 * Runs a machine that reshapes a snapped diamond. The form buttons call SetShapeType to pick a
 * target shape and slide the icons. When a diamond is snapped and no change is running, a press on
 * the machine toggles the door if it is on, and a coroutine plays the process animation, whose
 * Change key rebuilds the diamond. m_InProcess blocks repeat presses and is also read by the door
 * and form buttons. ResetProcess completes an interrupted change on save or disable.
 */
using System.Collections;
using UnityEngine;

public class DiamondShapeChanger : DiamondSnapperHolder
{
    [SerializeField] protected Transform m_ShapeIconParent;
    [SerializeField] protected DiamondShapeChangerDoor m_Doors;
    [SerializeField] protected Animation m_Animation;
    [SerializeField] protected SoundType m_Sound;
    [SerializeField] protected Transform m_Button;

    private int m_ShapeType;
    private bool m_InProcess;

    private const string m_ChangerIdle = "ChangeIdle";
    private const string m_ChangerProcess = "ChangeProcess";

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0f, false, this.transform);
        // The button shrinks on every press, even when a change is already running.
        m_Button.localScale = new Vector3(0.85f, 0.85f, 1f);

        if(m_InProcess)
        {
            return;
        }

        if(CanChangeDiamond())
        {
            StartDiamondChange();
        }
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        base.ActionUp(mousePosition);

        m_Button.localScale = new Vector3(1f, 1f, 1f);
    }

    public void SetShapeType(int type)
    {
        var count = m_ShapeIconParent.childCount;
        // Slide direction comes from comparing the unwrapped request with the current index, so it
        // follows the button's sign even across the wrap. Example with 4 icons: from 0, type -1
        // wraps to 3, and 0 > -1 slides the old icon left and the new one in from the right.
        HideCurrentIcon(m_ShapeType > type, (m_ShapeType + count) % count);
        ShowNextIcon(m_ShapeType > type, (type + count) % count);

        // Wrapping holds only for requests of -count and up, which steps of one keep.
        m_ShapeType = (type + count) % count;
    }

    public int GetShapeType()
    {
        return m_ShapeType;
    }

    public bool IsInProcess()
    {
        return m_InProcess;
    }

    protected override bool CanSnapOnlyObjectTest(Snapper snapper)
    {
        // Snapping is refused unless the doors are on, on top of the diamond-only test.
        return m_Doors.IsOn() && base.CanSnapOnlyObjectTest(snapper);
    }

    private void StartDiamondChange()
    {
        if (!CanChangeDiamond()) {
            return;
        }

        m_InProcess = true;

        if(m_Doors.IsOn())
        {
            // The door is toggled first, and the sound is chosen from its new state.
            m_Doors.ToggleOn();
            SoundManager.Instance.CreateAudio(m_Doors.IsOn() ? MountainSounds.Floor1.DiamondMachineClose : MountainSounds.Floor1.DiamondMachineOpen, this.transform);
        }

        SoundManager.Instance.CreateAudio(MountainSounds.Floor1.LabBubbles, this.transform);

        StartCoroutine(DiamondChangeProcess());
    }

    private IEnumerator DiamondChangeProcess()
    {
        // Waits 0.4 seconds, then polls each frame until the process clip ends before allowing
        // another change.
        yield return new WaitForSeconds(0.4f);
        m_Animation.Play(m_ChangerProcess);

        while (m_Animation.isPlaying) {
            yield return null;
        }

        m_InProcess = false;
    }

    public override void AnimationKeyFrame(string key)
    {
        base.AnimationKeyFrame(key);

        if (key == "Change")
        {
            SafeRun(() => {
                var diamond = GetAnySnappedSnapper().GetComponent<Diamond>();
                // Rebuilds the diamond with the shape index plus one, keeping its colour.
                diamond.CreateDiamond(m_ShapeType + 1, diamond.GetColor());
            });
        }

        if(key == "Effect")
        {
            // Starts an achievement on every child AchievementMarker.
            RunChildsObjectScope<AchievementMarker>((m) => {
                m.StartAchievement(AchievementType.SimpleAchievement, 0.5f);
            });
        }
    }

    private bool CanChangeDiamond()
    {
        if(GetAnySnappedSnapper() == null) {
            return false;
        }

        if(GetAnySnappedSnapper().GetComponent<Diamond>() == null) {
            return false;
        }

        return true;
    }


    private void HideCurrentIcon(bool toRight, int shapeType)
    {
        var icon = m_ShapeIconParent.GetChild(shapeType).gameObject;
        TweenLocalPosition.Begin(icon, 0.5f, icon.transform.localPosition, toRight ? new Vector3(-0.5f, 0f, 0f) : new Vector3(0.5f, 0f, 0f), method: UITweener.Method.EaseInOut);
    }

    private void ShowNextIcon(bool fromRight, int shapeType)
    {
        TweenLocalPosition.Begin(m_ShapeIconParent.GetChild(shapeType).gameObject, 0.5f, fromRight ? new Vector3(0.5f, 0f, 0f) : new Vector3(-0.5f, 0f, 0f), Vector3.zero, method: UITweener.Method.EaseInOut);
    }

    private void ResetProcess()
    {
        // A change stopped midway is completed at once, so the diamond still gets its new shape
        // before the flag clears.
        if(m_InProcess) {
            StopAllCoroutines();

            var diamond = GetAnySnappedSnapper().GetComponent<Diamond>();
            diamond.CreateDiamond(m_ShapeType + 1, diamond.GetColor());
            m_InProcess = false; 
        }
    }

    public override void PreSave()
    {
        base.PreSave();
        ResetProcess();
        // Returns the animation to the idle clip before saving.
        m_Animation.Play(m_ChangerIdle);
    }

    private void OnDisable()
    {
        ResetProcess();
    }

    private void OnEnable()
    {
        m_Animation.Play(m_ChangerIdle);
    }
}
