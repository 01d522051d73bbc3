/*
 * Asset holding one string, created from the GamePlay menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "String Data", menuName = "GamePlay/String Field", order = 1)]
public class DataStringField : ScriptableObject
{

    public string m_String;
}
