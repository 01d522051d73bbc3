/*
 * Runs the building mode. Starting stores the composition root, adds a CompositorFakeDialog, opens
 * the panel, shows the dock and moves the camera to the given point. Stopping undoes these steps
 * and clears the composition. Opening the panel zooms the camera in and scales connection circles
 * to the zoom; closing zooms back out. Also switches the selector between views.
 */
using UnityEngine;

public class Compositor : UniversalSelectorBase
{
    [SerializeField]
    protected float m_Zoom;

    /// <summary>
    /// Radius of the connection circles at the camera's initial size, before zoom scaling.
    /// </summary>
    [SerializeField]
    protected float m_CircleRadius;

    [SerializeField]
    protected Transform m_LeftCentrise;

    [SerializeField]
    protected Transform m_RightCentrise;

    [SerializeField]
    protected float m_BackToGameXOffset;

    [SerializeField]
    protected float m_ZoomDelayIn = 2f;

    [SerializeField]
    protected float m_ToCompositorMoverDelay = 0.2f;

    [SerializeField]
    protected float m_ToGameMoverDelay = 1f;

    /// <summary>
    /// Starts at -1 so that the first SetActiveType call always applies, whatever view is asked
    /// for.
    /// </summary>
    protected int m_ActiveType = -1;

    protected string m_GuiElementsName;

    protected CompositorCompositionRoot m_Composition;

    public CompositorCompositionRoot GetComposition()
    {
        return m_Composition;
    }

    public override void TogglePanel()
    {
        base.TogglePanel();
        if (m_Opened)
        {
            CameraZoomerIn instance = CameraControll.Instance.ChangeZoomer<CameraZoomerIn>();
            instance.SetZoom(m_Zoom);
            instance.SetDelay(m_ZoomDelayIn);
            // Circles on the composition are resized each time the panel opens, since their radius
            // depends on the zoom.
            SetRadiusFor(m_Composition.transform);
        }
        else
        {
            CameraControll.Instance.ChangeZoomer<CameraZoomerOut>();
        }
    }

    public void SetRadiusFor(Transform t)
    {
        // For example, a radius of 0.5, an initial orthographic size of 5 and a zoom of 2 give 0.5
        // / 5 * 2 = 0.2.
        float radius = m_CircleRadius / CameraControll.Instance.GetInitialOrthoSize() * m_Zoom;
        StaticRunChilds<CompositorConnectionPhysicsCircle>(t, delegate(CompositorConnectionPhysicsCircle c)
        {
            c.SetRadius(radius);
        });
    }

    public virtual bool StartCompositor(CompositorCompositionRoot root, Transform cameraPoint)
    {
        // Any CompositorFakeDialog in the scene means a building session is already running, so a
        // second start is refused and returns false.
        if (Object.FindObjectOfType<CompositorFakeDialog>() != null)
        {
            return false;
        }
        // The fake dialog's CloseDialog stops the compositor, so anything that closes dialogs also
        // ends building.
        gameObject.AddComponent<CompositorFakeDialog>().SetCompositor(this);
        m_Composition = root;
        OpenPanel();
        GuiElementsManager.Instance.SetElementStatus("Dock", "Composer", true);
        CameraPointMover instance = CameraControll.Instance.ChangeMover<CameraPointMover>();
        instance.SetTargetPosition(cameraPoint.position);
        instance.SetBackToGameXOffset(m_BackToGameXOffset);
        instance.SetDelay(m_ToCompositorMoverDelay);
        CharacterSelection.Instance.ClosePanel();
        // Presses that are still held are released, so a touch that began in the game does not
        // carry over into building.
        InputProcess.Instance.ForceAllUpHard();
        ShowCompositorGui(visible: true);
        return true;
    }

    public virtual void StopCompositor()
    {
        // Removing the dialog immediately lets a following StartCompositor pass the single-session
        // check.
        Run<CompositorFakeDialog>(delegate(CompositorFakeDialog d)
        {
            Object.DestroyImmediate(d);
        });
        InputProcess.Instance.ForceAllUpSoft();
        ClosePanel();
        GuiElementsManager.Instance.SetElementStatus("Dock", "Composer", false);
        CameraPointMover component = CameraControll.Instance.GetComponent<CameraPointMover>();
        component.MoveToGame();
        component.SetDelay(m_ToGameMoverDelay);
        ShowCompositorGui(visible: false);
        // The root is stopped before the reference is cleared, and it must be set here or this
        // call fails on null.
        m_Composition.StopCompositor();
        m_Composition = null;
    }

    public virtual void SetActiveType(int type)
    {
        // Choosing the view already shown does nothing, so the window position is not reset.
        if (m_ActiveType != type)
        {
            m_ActiveType = type;
            RunChilds<UniversalSelectorViewButton>(delegate(UniversalSelectorViewButton c)
            {
                c.SetSelected(c.GetViewType() == type);
            });
            SetView(type);
            ResetWindowPosition();
        }
    }

    protected Vector3 GetCentrisePosition()
    {
        // Both anchors' button rects are refreshed before the midpoint is read.
        StaticRunChilds<PhysicsButtonRect>(m_LeftCentrise, delegate(PhysicsButtonRect a)
        {
            a.Refresh();
        });
        StaticRunChilds<PhysicsButtonRect>(m_RightCentrise, delegate(PhysicsButtonRect a)
        {
            a.Refresh();
        });
        return 0.5f * (m_LeftCentrise.position + m_RightCentrise.position);
    }

    public virtual void EjectObject(GameObject obj)
    {
    }

    protected virtual void ShowCompositorGui(bool visible)
    {
        // The element named by m_GuiElementsName gets the opposite status, so it is hidden while
        // building is shown.
        GuiElementsManager.Instance.SetElementStatus(m_GuiElementsName, "Composer", !visible);
    }

    protected override void Init()
    {
        base.Init();
        ShowCompositorGui(visible: false);
    }

    public override void ResetState()
    {
        base.ResetState();
        ShowCompositorGui(visible: false);
    }

    protected void SetGuiElementsName(string n)
    {
        m_GuiElementsName = n;
    }

    public override void PreSave()
    {
        // A session still open is stopped before saving, so the save does not keep the building
        // state.
        if (m_Composition != null)
        {
            StopCompositor();
        }
        base.PreSave();
    }

    public virtual void OnSnap()
    {
    }

    public virtual void OnSnapRelease()
    {
    }
}
