/*
 * Exit-confirmation dialog singleton. Showing it hides the current state's GUI elements under the
 * "ExitDialog" key, and hiding it shows them again. The close button hides the dialog and the
 * confirm button quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackWindow : AdvancedMonoBehaviour
{
	public static BackWindow Instance;

	[SerializeField]
	protected Button m_CloseButton;
	[SerializeField]
	protected Button m_ConfirmButton;
	[SerializeField]
	protected GameObject m_Panel;
	
	private bool m_IsOpened;

	protected void Awake()
	{
		this.InstanceStart(ref Instance);
	}

	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	public override void Start()
	{
		base.Start();
		// Because the close button's BackButton callback hides the dialog, BackButton.CallEvent
		// can close it too.
		m_CloseButton.GetComponent<BackButton>().SetEvent(() => ShowDialog(false));
		m_CloseButton.onClick.AddListener(CloseDialog);
		m_ConfirmButton.onClick.AddListener(ExitApp);
        RectTransform rect = GetComponent<RectTransform>();
        // Zero offsets stretch the rect to fill its anchors.
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }
	public void ShowDialog(bool value)
	{
		StateManager.Instance.GetState().SetGuiElementsVisible(!value, "ExitDialog");
		m_Panel.SetActive(value);
		m_IsOpened = value;
	}

	public bool IsOpened()
	{
		return m_IsOpened;
	}
	public void ExitApp()
	{
		Application.Quit();
	}
	public void CloseDialog()
	{
		ShowDialog(false);
	}
}
