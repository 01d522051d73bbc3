/*
 * Provides empty Start and Update callbacks.
 */
using UnityEngine;

public class TextBox : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
