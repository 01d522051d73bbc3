/*
 * Holds a character in the selection panel. Construct turns off its physics bodies under the
 * "selector" key and reparents it to the panel. It then tweens the character to GUI scale and idle
 * rotation, unregisters it from the in-game characters and switches its selificators to GUI mode.
 * Each frame Update slides it toward the slot given by SetPosition. Destruct turns the bodies back
 * on and switches to game mode.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CharacterSelectorPlacementModel : StandardDynamicPlacementModel
{
    public override void Construct()
    {
        m_Parent.RunChilds<PhysicsBody>(delegate (PhysicsBody b) { b.EnableBy(false, "selector"); });
        GetTransform().GetComponent<CharacterBase>().transform.parent = DestinationManager.Instance.m_CharacterSelectPanel;
        var d = GetTransform().GetComponent<DynamicObject>();
        TweenAdaptive.Begin(GetTransform()).
            Stop().
            LocalScale(GameObjectHelper.MulVector(GetScaleInGui(m_Parent, false), Vector3.one), 0.1f).
            LocalRotation(d.GetIdleRotation(), 0.1f).
            FinishMethod(AllTweensFinished).
            Go();
        RegisterManager.Instance.GetComponent<InGameCharactersRegistrator>().Unregister(GetTransform().GetComponent<CharacterBase>());
        SetProcessing(true);
		m_Parent.RunChilds<SelificatorBase>( delegate(SelificatorBase b) { b.SetGui(); } );
    }

    /// <summary>
    /// Scale is d times mul. mul is the character's m_ScaleInGUI, or 0.75 if no CharacterBase is
    /// found. While dragging, d divides by the camera's ortho scale: an ortho scale of 2 with mul
    /// 0.75 gives 0.375.
    /// </summary>
    public static Vector3 GetScaleInGui(InteractableObject o, bool drag)
    {
        float d = 1;
        if (drag)
            d = 1 / CameraControll.Instance.GetOrthoFinalScale();
        float mul = 0.75f;
        o.GetParentObject().Run<CharacterBase>(delegate (CharacterBase ch) { mul = ch.Parameters().m_ScaleInGUI; });
        return d * mul * Vector3.one;
    }


    /// <summary>
    /// Stops running tweens and snaps straight to the final slot, rotation and scale.
    /// </summary>
    public override void InstantFinalization()
    {
        TweenAdaptive.Begin(GetTransform()).Stop();
        var d = GetTransform().GetComponent<DynamicObject>();
        GetTransform().localPosition = m_Position;
        GetTransform().localEulerAngles = d.GetIdleRotation();
        GetTransform().localScale = GameObjectHelper.MulVector(GetScaleInGui(m_Parent, false), Vector3.one);
    }

    public void SetPosition(Vector3 position)
    {
        Debug.Log("alvitro SetPosition");
        // Every slot assignment also asks the ad control to load an interstitial.
        AlvitroSingleton<JalreTroControl>.Instance.LoadInterstitalAD(true);
        m_Position = position;
        // Only z jumps to the slot at once; x and y are moved by Update.
        GameObjectHelper.SetLocalPositionZet(GetTransform(), m_Position.z);
        m_Moves = true;
    }

    public override void Update()
    {
        if (!m_BodiesDisabled)
        {
            // Bodies are disabled once more on the first Update.
            RunChilds<PhysicsBody>(delegate (PhysicsBody b) { b.EnableBy(false, "selector"); });
            m_BodiesDisabled = true;
        }
        Vector3 v = GetTransform().localPosition;
        // Moves at 4 units per second in local space.
        v = Vector3.MoveTowards(v, m_Position, 4 * Time.deltaTime);
        GetTransform().localPosition = v;
        if (m_Moves)
        {
            // m_Moves clears once within 0.00001 of the slot.
            if ((v - m_Position).magnitude < 0.001f / 100)
                m_Moves = false;
        }
    }

    public override void Destruct()
    {
        RunChilds<PhysicsBody>(delegate (PhysicsBody b) { b.EnableBy(true, "selector"); });
		m_Parent.RunChilds<SelificatorBase>( delegate(SelificatorBase b) { b.SetGame(); } );
        SetProcessing(false);
        base.Destruct();
    }

    protected bool m_Moves = false;
    protected Vector3 m_Position;
    protected bool m_BodiesDisabled = false;
}
