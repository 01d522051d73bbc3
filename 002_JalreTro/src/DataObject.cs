/*
 * Empty base for parameter assets, serialized through Odin's SerializedScriptableObject.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class DataObject : SerializedScriptableObject
{

}
