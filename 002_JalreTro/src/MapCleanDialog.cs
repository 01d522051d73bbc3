/*
 * Shows or hides a clean-up panel. While it is open, the other GUI elements are hidden under the
 * key "CleanUpDialog", and its animation plays only on opening. CloseDialog and the Close event
 * both route to ShowDialog(false).
 */
using UnityEngine;
public class MapCleanDialog : GuiDialogBase {
	#region Fields
	public static MapCleanDialog Instance;
	[SerializeField]
	protected GameObject m_Panel;
	[SerializeField]
	protected Animation m_Animation;
	#endregion
	#region Properties
	private bool m_IsOpened;
	#endregion
	#region Mono
	protected void Awake(){
		this.InstanceStart(ref Instance);
	}
	protected void OnDestroy(){
		this.InstanceStop (ref Instance);
	}
	#endregion
	public void ShowDialog(bool value){
		StateManager.Instance.GetState().SetGuiElementsVisible(!value,"CleanUpDialog");
		m_Panel.SetActive (value);
		m_IsOpened = value;
		if (value) {
			m_Animation.Play ();
		}
	}
	public override bool IsDialogOpened ()
	{
		return m_IsOpened;
	}
	public override void CloseDialog ()
	{
		ShowDialog (false);
	}
	#region Events
	public void Close(){
		ShowDialog (false);
	}
	#endregion
}
