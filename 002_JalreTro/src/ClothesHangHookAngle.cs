/*
 * An empty component whose start and update hooks do nothing.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class ClothesHangHookAngle : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
		
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
