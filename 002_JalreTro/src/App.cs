/*
 * Scene-wide singleton that holds app settings set in the inspector: worlds, ads, frame rate,
 * services and vibration. It also runs in edit mode, but Start puts every child StateManager into
 * InitialState only in play mode. Three seconds after Start it reads a campaign name and, when one
 * is found, stores it as the Attribution user property.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

[ExecuteInEditMode]
public class App : AdvancedMonoBehaviour
{
	public static App Instance;

	public bool PlayMode;
	public bool Intro;
	public bool DynamicObjectsPool;
	public string DefaultWorld;
	public List<string> AllWorldNames;
	public bool AllFree;
	public bool DisableAds;

	public string SaveFileVersion;

    // 0.3a Can control frame rate
    public bool FrameControl;
    public bool ShowFps;

    public bool Services;
	public bool Vibration;

	void Awake()
	{
		this.InstanceStart(ref Instance);
	}
	public override void Start()
	{

		if (Application.isPlaying)
		{
			this.RunChilds<StateManager>(sm => sm.SetState(new InitialState()));
		}
	    StartCoroutine(test());
	}

    private IEnumerator test()
    {
        yield return new WaitForSeconds(3.0f);
        var campaignName = GetCampaignName();

        if (campaignName != "NULL")
        {
            AnalyticsManager.SetUserProperty("Attribution", campaignName);
        }
    }
    private string GetCampaignName()
	{
		var rawData = "";



		if (rawData == null || rawData == "" || rawData == "NULL")
		{
			return "NULL";
		}

		// Turns '=' and ';' separated text into JSON syntax before parsing. Colons become dashes
		// first, so the colons inserted later are the only separators. Curly quotes become
		// straight quotes, '=' becomes ':' and ';' becomes ','.
		rawData = rawData.Replace(":", "-");
		rawData = rawData.Replace("“", "\"");
		rawData = rawData.Replace("”", "\"");
		rawData = rawData.Replace("=", ":");
		rawData = rawData.Replace(";", ",");

		var jsonData = Json.Deserialize(rawData) as Dictionary<string, object>;

        foreach (var topElement in jsonData)
        {
            Debug.Log(topElement.Key + " " + topElement.Value);

            // The campaign name is looked for one level down, so each top-level value must itself
            // be an object for this cast to succeed.
            foreach (var nextLevelElement in (Dictionary<string, object>)topElement.Value)
            {
                if (nextLevelElement.Key == "iad-campaign-name")
                {
                    return nextLevelElement.Value.ToString();
                }
            }
        }

        return "NULL";
    }
	public int GetIndexOfWorld(string world)
	{
		for (var i = 0; i < AllWorldNames.Count; ++i)
		{
			if (world == AllWorldNames[i])
			{
				return i;
			}
		}
		// Returns -1 when the world is not in AllWorldNames.
		return -1;
	}
}
