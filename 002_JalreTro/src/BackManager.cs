/*
 * On Escape, closes the first open layer in this order: GrownUps, then KidLock, then any dialog
 * that GuiDialogsManager closes. If none is open, the press goes to the current state's
 * OnBackButton.
 */
using UnityEngine;

public class BackManager : AdvancedMonoBehaviour
{
	public static BackManager Instance;

	protected void Awake()
	{
		this.InstanceStart(ref Instance);
	}

	protected void OnDestroy()
	{
		this.InstanceStop(ref Instance);
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (GrownUps.Instance != null && GrownUps.Instance.IsOpened())
			{
				GrownUps.Instance.Close();
			}
			else if (KidLock.Instance != null && KidLock.Instance.IsOpened())
			{
				KidLock.Instance.Close();
			}
			else if (GuiDialogsManager.Instance.CloseDialogs())
			{

			}
			else
			{
				StateManager.Instance.GetState().OnBackButton();
			}
		}
	}
}
