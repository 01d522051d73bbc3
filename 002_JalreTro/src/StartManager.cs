/*
 * On Start, compares the version stored in PlayerPrefs with Application.version to tell a first
 * launch from a version change, and resets saves on a change. It then stores the current version,
 * so the next launch of the same build takes neither path.
 */
using UnityEngine;

public class StartManager : AdvancedMonoBehaviour
{

    static public StartManager Instance;
	protected bool m_FirstTime;
	protected bool m_NewVersion;




	protected void Awake()
	{
        InstanceStart(ref Instance);
	}

    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }

	public override void Start()
	{
		// An empty result means no version was ever stored. Stored A against running B takes the
		// new-version path.
		string currentVersion = PlayerPrefs.GetString ("ApplicationVersion", string.Empty);
		string gameVersion = Application.version;

		//Check if it is new game !!!!!!!
		if(currentVersion == string.Empty)
			FirstTimeStarted();
		else if(currentVersion != gameVersion)
			NewVersionStarted ();

		//save current game version
		PlayerPrefs.SetString ("ApplicationVersion", gameVersion);
		PlayerPrefs.Save ();
	}

	protected void FirstTimeStarted()
	{
		m_FirstTime = true;
		Debug.Log ("first time started");
	}

	protected void NewVersionStarted()
	{
		m_NewVersion = true;
		Debug.Log ("new version started");

        // Only a changed version resets saves; a first launch keeps whatever exists.
        new SaveLoadRoutineBase().ResetSavesByVersion(App.Instance.SaveFileVersion);
	}

	public bool IsFirstTime()
	{
		return m_FirstTime;
	}

	public bool IsNewVersion()
	{
		return m_NewVersion;
	}


}
