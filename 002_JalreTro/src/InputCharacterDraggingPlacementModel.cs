/*
 * Drags a character by input and switches it between GUI mode and game mode. In GUI mode the
 * character is scaled for the panel, its bodies are off and it is unregistered. In game mode it is
 * at unit scale, has bodies and is registered. A drag that starts on a panel character begins in
 * GUI mode, and releasing it there hands it back to the Selector placement model and refreshes the
 * panel positions. While dragging in the GUI, moving near a screen edge scrolls the selection
 * window rather than the camera.
 */
using UnityEngine;

public class InputCharacterDraggingPlacementModel : StandardDraggingPlacementModel
{
    public override void Construct()
    {
        base.Construct();
        if (GetTransform().GetComponent<CharacterBase>().IsInGui())
            MoveToGui();
        Run<CharacterEmotions>(delegate (CharacterEmotions e) { e.SetDefaultEmotion(ExpressionType.Neutral_NoSound); });
    }

    /// <summary>
    /// The drag scale in the GUI depends on the camera ortho scale, so it is tweened again when
    /// that changes.
    /// </summary>
    public void OrthoSizeChanged()
    {
        if (m_Gui)
            TweenToGui();
    }

    protected void TweenToGui()
    {
        TweenAdaptive.Begin(GetTransform()).
            LocalScale(CharacterSelectorPlacementModel.GetScaleInGui(m_Parent, true), 0.3f).
            FinishMethod(AllTweensFinished).Go();
    }
    /// <summary>
    /// MoveToGui and MoveToGame mirror each other's scale, body and registration changes and flip
    /// m_Gui.
    /// </summary>
    public virtual void MoveToGui()
    {
        m_Gui = true;
        TweenToGui();
        m_Parent.RunChilds<PhysicsBody>(delegate(PhysicsBody b) { b.EnableBy(false, "selector"); });
        RegisterManager.Instance.GetComponent<InGameCharactersRegistrator>().Unregister(GetTransform().GetComponent<CharacterBase>());
    }
    public virtual void MoveToGame()
    {
        m_Gui = false;
        TweenAdaptive.Begin(GetTransform()).
            LocalScale(Vector3.one, 0.3f).
            FinishMethod(AllTweensFinished).
            Go();
        m_Parent.RunChilds<PhysicsBody>(delegate (PhysicsBody b) { b.EnableBy(true, "selector"); });
        RegisterManager.Instance.GetComponent<InGameCharactersRegistrator>().Register(GetTransform().GetComponent<CharacterBase>());
    }

    protected void GuiCharacterFinalization()
    {
        if (GetTransform().GetComponent<CharacterBase>().IsInGui())
        {
            // In the GUI, releasing swaps this model for the Selector model before the panel
            // layout is refreshed.
            Run<BehaviourModelBase>(delegate (BehaviourModelBase c) { c.CreatePlacementModel("Selector", "", null); });
            CharacterSelection.Instance.RefreshGuiCharacterPositions(false);
        }
    }

    protected override void MoveCamera(Vector3 worldPos)
    {
        if(GetTransform().GetComponent<CharacterBase>().IsInGui())
        {
            var v = CameraControll.Instance.WorldToViewportPoint(worldPos);
            // The outer 15% of the viewport on each side scrolls the window, and speed rises
            // linearly with depth into that band. At v.x = 0.925, power is 0.5, so the window
            // shifts by 2 × deltaTime.
            if (v.x > 0.85f)
            {
                float power =  (v.x - 0.85f) / (1f-0.85f);
                CharacterSelection.Instance.WindowDisplace(CharacterSelection.Instance.GetWindowPosition() + power * 4*Time.deltaTime, true);
            }
            else if (v.x < 0.15f)
            {
                float power = (0.15f - v.x) / 0.15f;
                CharacterSelection.Instance.WindowDisplace(CharacterSelection.Instance.GetWindowPosition() - power * 4 * Time.deltaTime, true);
            }
        }
        else
            base.MoveCamera(worldPos);
    }

    public override void Displace(Vector2 displace)
    {
        base.Displace(displace);
        this.Run<CharacterDragger>(delegate (CharacterDragger c) { c.Displace(displace); });
    }

    public override void InstantFinalization()
    {
        // A finalization while still in the GUI first restores game scale, bodies and
        // registration.
        if (GetTransform().GetComponent<CharacterBase>().IsInGui())
            MoveToGame();
        base.InstantFinalization();
    }

    public override void InputActionUp(Vector2 worldPos)
    {
        base.InputActionUp(worldPos);
        GuiCharacterFinalization();
    }

    public override void RefreshActionAnimation()
    {
        Run<BehaviourDecisionBase>(delegate (BehaviourDecisionBase d)
        {
            string a = d.Get<CentralBehaviourDecisionTypeBase>().GetAnimationForDrag();
            Run<CharacterAnimator>( delegate(CharacterAnimator c) { c.SetMainAnimation(a); } );
        });
    }

    public override void InputActionDown(Vector2 worldPos, int index)
    {
        base.InputActionDown(worldPos, index);
        RefreshActionAnimation();
    }

    public override void Destruct()
    {
        base.Destruct();
        // Any exception from refreshing the band's dancing or the snakes is caught and ignored.
        try
        {
            if (GetTransform().GetComponentInChildren<InstrumentAM>() != null)
                RegisterManager.Instance.GetComponent<MusicBandLogic>().RefreshDancingOutside();
            // A flute player set down elsewhere charms the snakes near its new place.
            if (GetTransform().GetComponentInChildren<SnakeFifeAM>() != null)
                RegisterManager.Instance.GetComponent<SnakeFluteLogic>().RefreshSnakesOutside();
        }
        catch (System.Exception)
        {

        }
    }

    /// <summary>
    /// True while the character is in GUI mode; read by OrthoSizeChanged.
    /// </summary>
    protected bool m_Gui = false;
}
