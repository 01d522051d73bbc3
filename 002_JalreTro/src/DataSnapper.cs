/*
 * Snapper defaults: position offset and Euler rotation, used when the holder names no marker
 * transform.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Snapper Data", menuName = "GamePlay/Snappers/Snapper", order = 1)]
public class DataSnapper : DataObject
{
    public Vector3 m_Offset;
    public Vector3 m_Rotation;
}
