/*
 * Singleton panel with one button. Show opens the panel and closes the Loader. A click hides the
 * panel and runs the action given to SetFinishAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NoAdsComponent : AdvancedMonoBehaviour
{
    public static NoAdsComponent Instance;
    
    [SerializeField]
    protected Transform m_Panel;

    [SerializeField]
    protected Button m_Button;
	
    private Action m_FinishAction = null;

    protected void Awake()
    {
        InstanceStart(ref Instance);
        m_Button.onClick.AddListener(() => {Click();});
    }

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

    /// <summary>
    /// Toggles only the panel. The public Show also closes the Loader.
    /// </summary>
    protected void Show(bool e)
    {
        m_Panel.gameObject.SetActive(e);
    }
    
    public void SetFinishAction(Action action)
    {
        m_FinishAction = action;
    }

    public void Show()
    {
        Show(true);
        Loader.Instance.Close();
    }

    protected void Click()
    {
        Show(false);

        // The action stays set, so each later click runs it again until it is replaced.
        if(m_FinishAction != null) 
        {
            m_FinishAction.Invoke();
        }
    }
}
