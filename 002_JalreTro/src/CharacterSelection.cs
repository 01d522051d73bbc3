/*
 * Scrollable panel that holds characters not yet in the game. It keeps them sorted by world x and
 * lays them out left to right through their selector placement models, with the purchase block
 * after the last one. Update runs only while the panel is open: it counts down the close timer,
 * re-lays out the characters when the list is dirty or reordered, pulls the scroll back when the
 * content ends left of the screen edge, and applies decaying drag momentum. TogglePanel tweens the
 * panel and notifies the buttons and camera. GetState and ApplyState persist the order as
 * DynamicObject ids, together with the scroll offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Sirenix.OdinInspector;
using UnityEngine;

[Serializable]
public sealed class CharacterSelectionMicroSaveData : StateMicroSaveData
{
    /// <summary>
    /// DynamicObject ids in panel order, resolved back to characters in ApplyState.
    /// </summary>
    public List<string> Characters;
    public float WindowPosition;
}

public class CharacterSelectionRefactorConstant
{
    /// <summary>
    /// Padding at each end of the row; GetCharactersWidth adds it twice and the layout starts one
    /// padding in.
    /// </summary>
    public const float PrePostWidth = 0.4f;
}

public class CharacterSelection : InteractableObject
{
    /// <summary>
    /// Set and cleared through InstanceStart and InstanceStop in Awake and OnDestroy.
    /// </summary>
    public static CharacterSelection Instance;

    /// <summary>
    /// Seconds without a press or scroll before Update closes the panel.
    /// </summary>
    [SerializeField]
    protected float m_CloseTime = 5f;

    /// <summary>
    /// Panel order; it may hold destroyed entries until FixCharacters removes them.
    /// </summary>
    protected List<CharacterBase> m_CharactersInGui = new List<CharacterBase>();

    [SerializeField]
    protected DynamicCharSelectionBG[] m_DynamicRows;

    /// <summary>
    /// Set when a character is added and cleared when one leaves for the game; while it is set,
    /// Update lays out the characters every frame.
    /// </summary>
    protected bool m_Dirty;
    protected bool m_Opened;
    protected float m_TimerToClose;

    private TweenPositionY_NoOrder m_PanelTween;

    protected Vector3 m_InitialWindowPosition;
    /// <summary>
    /// Scroll offset in world units; 0 is the left end and the panel's x is the initial x minus
    /// this offset.
    /// </summary>
    protected float m_WindowPosition = 0f;
    /// <summary>
    /// Latest change per WindowDisplace call, used as momentum and decayed in FixedUpdate.
    /// </summary>
    protected float m_LastDisplace = 0f;
    /// <summary>
    /// Set by WindowDisplace and cleared at the end of Update, so momentum is skipped in any frame
    /// that already scrolled.
    /// </summary>
    protected bool m_Displacing = false;

    /// <summary>
    /// Update countdown after the last displacement; "panel_drag" is unregistered when it reaches
    /// zero.
    /// </summary>
    protected int m_Frames = 0;

    #region reset part

    protected override void Awake()
    {
        this.InstanceStart(ref Instance);
    }

    protected override void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }

    protected void OnDisable()
    {        
        SafeRun(delegate ()
        {            
            FrameManager.Instance.Unregister("panel_drag");
            FrameManager.Instance.Unregister("panel");
        });
    }

    #endregion

    protected override void Init()
    {
        base.Init();
        m_PanelTween = transform.GetComponent<TweenPositionY_NoOrder>();

        // Each CharacterPreparator child creates a character, which is moved into the panel and
        // given the "Selector" placement model, as ApplyState does for restored ones.
        this.RunChilds<CharacterPreparator>(delegate (CharacterPreparator p)
        {
            CharacterBase c = p.Create().GetComponent<CharacterBase>();
            c.MoveCharacterToGui();
            c.Run<BehaviourModelBase>(delegate (BehaviourModelBase m) { m.CreatePlacementModel("Selector", string.Empty, null); });
        });

        m_InitialWindowPosition = transform.localPosition;

        if (m_DynamicRows.Length > 0)
        {
            foreach (DynamicCharSelectionBG bg in m_DynamicRows)
            {
                bg.ToggleDynamicBG();
            }
        }
    }

    protected void FixCharacters()
    {
        // Walks backwards so RemoveAt leaves the unvisited indices valid. Destroyed entries are
        // logged and removed; entries without a DynamicObject are only logged and kept.
        for (int i = m_CharactersInGui.Count - 1; i >= 0; i--)
        {
            if (m_CharactersInGui[i] == null)
            {
                AnalyticsManager.LogException(new Exception("Character in selection == null"), "");
                m_CharactersInGui.RemoveAt(i);
            }
            else if (m_CharactersInGui[i].GetComponent<DynamicObject>() == null)
            {
                AnalyticsManager.LogException(new Exception("Saving selection state has no dynamic object"), "Object name " + m_CharactersInGui[i].name);
            }
        }
    }

    public bool ReorderCharacterQueue()
    {
        // Copies the old order, sorts by world x ascending and reports whether any index changed.
        FixCharacters();

        List<CharacterBase> old_list = new List<CharacterBase>();
        old_list.AddRange(m_CharactersInGui);

        m_CharactersInGui.Sort(delegate (CharacterBase x, CharacterBase y)
        {
            return x.transform.position.x.CompareTo(y.transform.position.x);
        });

        for (int i = 0; i < old_list.Count; i++)
        {
            if (old_list[i] != m_CharactersInGui[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scrolls back once the content end (cw minus offset) is left of the screen's right edge and
    /// the content is wider than the screen. Example: sw 10, cw 14, offset 6 gives a target of 2
    /// and moves at 4 units per second. The target is recomputed each frame, so movement stops at
    /// offset 4 (cw minus sw), where the condition fails.
    /// </summary>
    private void ProcessAutoMove()
    {
        float sw = GetScreenWidth();
        float cw = GetCharactersWidth();

        if (cw - m_WindowPosition < sw)
        {
            if (cw > sw)
            {
                float tgt = 0;

                tgt = sw - (cw - m_WindowPosition);

                float r = Mathf.MoveTowards(m_WindowPosition, tgt, Time.deltaTime * 4f);
                WindowDisplace(r, false);
            }
        }

    }

    protected void FixedUpdate()
    {
        // Momentum shrinks by this factor on every fixed step.
        m_LastDisplace *= 0.77f;
    }
    void Update()
    {
        if (!m_Opened)
            return;

        FixCharacters();

        // A pressed character keeps the panel from closing.
        if (m_CharactersInGui.Any(x => x.IsPressed()))
        {
            RefreshTimeToClose();
        }

        m_TimerToClose -= Time.deltaTime;

        if (m_TimerToClose <= 0.0f)
        {
                // The panel is open here, so this closes it; the rest of Update still runs this
                // frame.
                TogglePanel();
        }

        if (m_Dirty || ReorderCharacterQueue())
        {
            RefreshGuiCharacterPositions(false);
        }

        ProcessAutoMove();

        if (!m_Displacing && Mathf.Abs(m_LastDisplace) > 0.001f)
        {
            // Continues the scroll by the last delta. WindowDisplace stores that same delta again,
            // so only FixedUpdate decay brings it below 0.001.
            WindowDisplace(GetWindowPosition() - m_LastDisplace, true);
        }

        m_Displacing = false;

        if (m_Frames > 0)
        {
            m_Frames--;

            if (m_Frames == 0)
            {
                FrameManager.Instance.Unregister("panel_drag");
            }
        }
    }

    protected void RefreshTimeToClose()
    {
        m_TimerToClose = m_CloseTime;
    }

    /// <summary>
    /// Opening lays the characters out instantly before the tween starts; both directions reset the
    /// close timer.
    /// </summary>
    public void TogglePanel()
    {
        m_Opened = !m_Opened;

        if (m_Opened)
        {
            RefreshGuiCharacterPositions(true);
        }

        TweenPanel(m_Opened);
        GameButtonsAnimator.Instance.SetSelectionOpen(m_Opened, false);
        CameraControll.Instance.Run<CameraParentSelectorMover>(delegate (CameraParentSelectorMover m)
        {
            m.TweenMainCamera(m_Opened);
        });

        RefreshTimeToClose();
    }

    public void ClosePanel()
    {
        if (m_Opened)
            TogglePanel();
    }

    public void MoveCharactersToGame(CharacterBase c, Vector3 mousePosition)
    {
        // A character still held by the dragging placement model is switched into game mode before
        // leaving the list.
        c.Run<BehaviourModelBase>(delegate (BehaviourModelBase m)
        {
            PlacementModelBase pmb = m.GetCurModel();

            if (pmb is InputCharacterDraggingPlacementModel)
                ((InputCharacterDraggingPlacementModel)pmb).MoveToGame();
        });

        m_CharactersInGui.Remove(c);
        RefreshGuiCharacterPositions(false);
        
        m_Dirty = false;
    }

    public void MoveCharacterToGui(CharacterBase c)
    {
        // Duplicates are ignored; a new character is switched into GUI mode and appended, and the
        // list is marked dirty.
        if (!m_CharactersInGui.Contains(c))
        {
            c.Run<BehaviourModelBase>(delegate (BehaviourModelBase m)
            {
                PlacementModelBase pmb = m.GetCurModel();

                if (pmb is InputCharacterDraggingPlacementModel)
                    ((InputCharacterDraggingPlacementModel)pmb).MoveToGui();
            });

            m_CharactersInGui.Add(c);

            m_Dirty = true;

            RefreshGuiCharacterPositions(false);
        }
    }

    public void RefreshGuiCharacterPositions(bool fast)
    {
        ReorderCharacterQueue();
        CalcGuiCharacterPositionsToPlacementModel();

        // In fast mode every child placement model jumps straight to its final position.
        if (fast)
        {
            this.RunChilds<BehaviourModelBase>(delegate (BehaviourModelBase b)
            {
                PlacementModelBase pmb = b.GetCurModel();
                if (pmb != null)
                {
                    pmb.InstantFinalization();
                }
            });
        }
    }

    protected void CalcGuiCharacterPositionsToPlacementModel()
    {
        //char screen width
        float sw = GetScreenWidth();
        //char width
        float cw = GetCharactersWidth();

        // Example: with sw 10 and cw 6, x starts at 6 − 5 + 0.4 = 1.4, and centering adds (10 − 6)
        // / 2 = 2, giving 3.4. A character of width 1 then targets x 3.9 plus its decenter.
        var x = 6f - sw * 0.5f + CharacterSelectionRefactorConstant.PrePostWidth; 
        var y = -1.9f; 
        var z = 0f;
        
        Vector3 pos = new Vector3(x, y, z);
        if (cw < sw)
        {
            pos.x += (sw - cw) * 0.5f;
        }

        FixCharacters();
        for (int i = 0; i < m_CharactersInGui.Count; i++)
        {
            try
            {
                ObjectDragger b = m_CharactersInGui[i].GetComponent<ObjectDragger>();
                float w = b.GetSelectionWidth();
                var decenter = b.GetSelectionPositionDecenter();
                pos.x += w;
                // Earlier characters get more negative z; with three characters, i = 0 gets −1.45
                // and i = 2 gets −1.15.
                pos.z = -1f - (m_CharactersInGui.Count - i) * 0.15f;
                var target_position = new Vector3(pos.x - 0.5f * w, pos.y, pos.z);
                target_position += decenter;

                m_CharactersInGui[i].Run<BehaviourModelBase>(delegate (BehaviourModelBase m)
                {
                    PlacementModelBase pmb = m.GetCurModel();
                    if (pmb is CharacterSelectorPlacementModel)
                        ((CharacterSelectorPlacementModel)pmb).SetPosition(target_position);
                });
            }
            catch(Exception e)
            {
                // A failure is logged with the character's name and only that character is
                // skipped.
                AnalyticsManager.LogException(e, m_CharactersInGui[i] == null ? "Null" : m_CharactersInGui[i].name);
            }
        }

        var purchase = GetPurchseBlock();
        if(purchase != null)
        {
            // Placed at the running x after the last character, at that character's z.
            purchase.SetLocalPosition(new Vector3(pos.x, pos.y, pos.z));
        }
    }

    #region input 

    public override void ActionDown(Vector3 mousePosition, int index)
    {     
        float sw = GetScreenWidth();

        // Drag scrolling starts only when the content is wider than the screen.
        if (GetCharactersWidth() > sw)
        {
            base.ActionDown(mousePosition, index);
        }
    }

    public override void ActionStay(Vector3 mousePosition)
    {
        if(IsPressed())
        {
            base.ActionStay(mousePosition);
        }      
    }

    public override void ActionUp(Vector3 mousePosition)
    {
        // Pending momentum is cleared before release.
        m_LastDisplace = 0f;

        if (IsPressed())
        {
            base.ActionUp(mousePosition);
        }
    }
    #endregion

    #region utils

    protected float GetScreenWidth()
    {
        var initialOrthoSize = CameraControll.Instance.GetInitialOrthoSize();
        var screenAspect = (float)Screen.width / (float)Screen.height;
        // World width seen at the initial orthographic size, 2 × size × aspect; for example, size
        // 5 at 16:9 gives about 17.78.
        var screenWidth = initialOrthoSize * screenAspect * 2f;

        return screenWidth;
    }

    protected float GetCharactersWidth()
    {
        FixCharacters();
        // Padding twice plus each character's m_WidthInGUI; on an exception the partial sum is
        // returned.
        float w = CharacterSelectionRefactorConstant.PrePostWidth * 2f;

        try
        {
            for (int i = 0; i < m_CharactersInGui.Count; i++)
            {
                var name = m_CharactersInGui[i].name;
                w += m_CharactersInGui[i].Parameters().m_WidthInGUI;
            }
        }
        catch (Exception e)
        {
            AnalyticsManager.LogException(e, "charName");
        }
        return w;
    }

    public float GetWindowPosition()
    {
        return m_WindowPosition;
    }

    public void WindowDisplace(float pos, bool drag)
    {
        m_Frames = 3;

        FrameManager.Instance.Register("panel_drag");

        RefreshTimeToClose();

        // The delta is recorded before clamping.
        m_LastDisplace = m_WindowPosition - pos;
        m_WindowPosition = pos;

        float sw = GetScreenWidth();
        float cw = GetCharactersWidth();

        // The right-hand clamp applies only to drags. The clamp at zero runs last, so content
        // narrower than the screen ends at 0. Example: sw 10, cw 14, a drag to 6 is clamped to 4.
        if (drag && m_WindowPosition + sw > cw)
        {
            m_WindowPosition = cw - sw;
        }

        if (m_WindowPosition < 0f)
        {
            m_WindowPosition = 0f;
        }


        Vector3 pos3 = m_InitialWindowPosition;
        pos3.x = m_InitialWindowPosition.x - m_WindowPosition;
        pos3.z = 0;
        pos3.y = 2f;

        // The panel moves at most 30 units per second toward the target x, while y and z are
        // pinned.
        pos3 = Vector3.MoveTowards(transform.localPosition, pos3, 30f * Time.deltaTime);

        transform.localPosition = pos3;

        m_Displacing = true;
    }

    protected void ResetWindowPosition()
    {
        // Clears the momentum and snaps the panel to the current offset without easing.
        m_LastDisplace = 0f;

        Vector3 pos = m_InitialWindowPosition;
        pos.x = m_InitialWindowPosition.x - m_WindowPosition;
        pos.z = 0;
        pos.y = 2f;
        transform.localPosition = pos;
    }

    private void TweenUIButtonsInstant(bool value)
    {
        
    }

    private void TweenPanel(bool open)
    {
        FrameManager.Instance.Register("panel");
        var t = m_PanelTween;

        // Opening slides y from −2.2 to 2 at once; closing waits 0.3 s and slides back down.
        t.from = open ? -2.2f : 2f;
        t.to = open ? 2f : -2.2f;
        t.delay = !open ? 0.3f : 0.0f;

        // Bodies are enabled when opening starts and disabled when closing starts. The panel
        // object is activated before the open tween and deactivated only when the close tween
        // finishes.
        if (open)
        {
            this.Run<PhysicsBody>(
                delegate (PhysicsBody b)
                {
                    b.EnableBy(true, GetHashCode().ToString());
                });            

            SetPanelActive(true , false);
            t.onFinished = delegate ()
            {
                this.Run<PhysicsBody>(
                    delegate (PhysicsBody b)
                    {
                        b.Refresh();
                    });

                FrameManager.Instance.Unregister("panel");
            };           
        }
        else
        {
            this.Run<PhysicsBody>(
                delegate (PhysicsBody b)
                {
                    b.EnableBy(false, GetHashCode().ToString());
                });

            t.onFinished = delegate ()
            {               
                SetPanelActive(false , false);
                FrameManager.Instance.Unregister("panel");
            };            
        }

        t.Reset();
        t.enabled = true;
    }

    private void TweenPanelInstant(bool open)
    {
        // Stops the tween and sets y directly; closing deactivates the panel through the deferred
        // coroutine.
        var t = m_PanelTween;
        t.Reset();
        t.enabled = false;

        if (open)
        {
            SetPanelActive(true , false);
            this.Run<PhysicsBody>(
                delegate (PhysicsBody b)
            {
                b.EnableBy(true, GetHashCode().ToString());
            });            
        }
        else
        {
            this.Run<PhysicsBody>(
                delegate (PhysicsBody b)
                {
                    b.EnableBy(false, GetHashCode().ToString());
                });

            SetPanelActive(false, true);
        }

        Vector3 pos = t.transform.localPosition;
        pos.y = open ? 2f : -0.8f;
        t.transform.localPosition = pos;
    }

    #endregion
    #region accessors
    public bool IsOpened()
    {
        return m_Opened;
    }

    public List<CharacterBase> GetCharacters()
    {
        FixCharacters();
        return m_CharactersInGui;
    }
    #endregion

    public override void ResetState()
    {
        base.ResetState();

        // Only the list is cleared; the open state and offset are left as they are.
        m_CharactersInGui.Clear();
    }

    public void PreAction()
    {
        SetPanelActive(true , false);
    }

    public void PostAction(bool saving)
    {
        // Saving deactivates the panel, deferred, only when it is closed; otherwise the panel is
        // closed instantly.
        if(saving)
        {
            if (!m_Opened)
                SetPanelActive(false , true);
        }
        else
        {
            TweenPanelInstant(false);
        }
    }

    public override StateMicroSaveData GetState()
    {
        CharacterSelectionMicroSaveData r = new CharacterSelectionMicroSaveData();
        r.WindowPosition = m_WindowPosition;
        r.Characters = new List<string>();

        FixCharacters();
        foreach (CharacterBase c in m_CharactersInGui)
        {
            // Each entry needs a DynamicObject to supply its id.
            r.Characters.Add(c.GetComponent<DynamicObject>().GetId());
        }


        return r;
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        // Data of any other type is ignored.
        if(data is CharacterSelectionMicroSaveData)
        {
            CharacterSelectionMicroSaveData d = (CharacterSelectionMicroSaveData)data;

            m_WindowPosition = d.WindowPosition;

            m_CharactersInGui.Clear();

            AllObjectsRegistrator r = RegisterManager.Instance.GetComponent<AllObjectsRegistrator>();

            foreach(string s in d.Characters)
            {
                CharacterBase c = r.GetObjectByKey(s).GetComponent<CharacterBase>();

                m_CharactersInGui.Add(c);
                c.MoveCharacterToGui();
                c.Run<BehaviourModelBase>(delegate (BehaviourModelBase p)
                {
                    // Each restored character gets a fresh "Selector" placement model.
                    p.CreatePlacementModel("Selector", string.Empty, null);
                });
            }

            // The panel is restored closed, and the camera moves without a tween.
            m_Opened = false;
            TweenUIButtonsInstant(m_Opened);
            CameraControll.Instance.Run<CameraParentSelectorMover>(delegate (CameraParentSelectorMover m)
            {
                m.TweenMainCameraInstant(m_Opened);
            });

            // Snaps the panel to the offset just read from the save data.
            ResetWindowPosition();

            this.Run<PhysicsBody>(
                delegate (PhysicsBody b)
                {
                    b.EnableBy(false, GetHashCode().ToString());
                });
        }
    }

    protected void SetPanelActive(bool a, bool coroutine)
    {
        // Cancels every coroutine on this component, including a pending deferred toggle, so the
        // latest call wins.
        StopAllCoroutines();

        if (coroutine)
            StartCoroutine(PanelMethod(a));
        else
            m_PanelTween.gameObject.SetActive(a);
    }

    protected IEnumerator PanelMethod(bool a)
    {
        // Activation changes after three end-of-frame waits.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        m_PanelTween.gameObject.SetActive(a);
    }

    protected CharacterPurchaseBlock GetPurchseBlock()
    {
        // The component is added on first use if it is absent.
        if(GetComponent<CharacterPurchaseBlock>() == null)
        {
            gameObject.AddComponent<CharacterPurchaseBlock>();
        }
        return GetComponent<CharacterPurchaseBlock>();
    }
}
