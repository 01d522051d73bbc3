/*
 * Asset holding one float, created from the GamePlay menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Float Data", menuName = "GamePlay/Float Field", order = 1)]
public class DataFloatField : ScriptableObject {

    public float m_Float;
}
