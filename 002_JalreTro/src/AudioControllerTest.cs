/*
 * Warns about every AudioController in loaded scenes; the presence of any instance is reported.
 */
using UnityEngine;

public class AudioControllerTest : ObjectTestBase
{
	override public void Do()
	{
		var controllers = GameObject.FindObjectsOfType<AudioController>();
		for(int i=0;i<controllers.Length;i++)
		{
			Debug.LogWarning("Audio controller found " + controllers[i].name);
		}
	}
}
