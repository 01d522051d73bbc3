/*
 * Empty marker component with no behaviour of its own.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class NoPoolObject : MonoBehaviour
{
	
}
