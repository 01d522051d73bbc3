/// <summary>
/// Root of the analytics chain. It declares the virtual FixedUpdate and DispatchAll hooks that
/// AnalyticsManager overrides, both with empty bodies here, runs DispatchAll when the app loses
/// focus, and FirebaseInitialized always reports true.
/// </summary>
public class AnalyticsManagerUserInitialization : AdvancedMonoBehaviour
{
	protected float m_Time;
	protected bool m_MustStart;

	protected virtual void FixedUpdate()
	{

	}

	protected virtual void StartCollection()
	{

	}

	public override void Start()
	{

	}

	/// <summary>
	/// Sends what has been collected when the app loses focus.
	/// </summary>
	public void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			DispatchAll();
		}
	}

	protected void ApplicationQuit()
	{
	}

	protected virtual void DispatchAll()
	{
	}

	protected void SavePlayTime()
	{

	}

	protected string GenerateRandomString(int count)
	{
		return "";
	}

	protected string FixName(string name)
	{
		return "";
	}

	public bool FirebaseInitialized()
	{
		return true;
	}
}
