/*
 * Scene singleton that exposes the ship's floor index and x position set in the inspector.
 */
using UnityEngine;

public class LevelSelection : AdvancedMonoBehaviour
{
    public static LevelSelection Instance;
    [SerializeField]
    protected GameObject m_LevelSelect;
    [SerializeField]
    protected string m_World;
    [SerializeField]
    protected int m_ShipFloor;
    [SerializeField]
    protected float m_ShipX;
    protected void Awake()
    {
        this.InstanceStart(ref Instance);
    }
    protected void OnDestroy()
    {
        this.InstanceStop(ref Instance);
    }
    public int GetShipFloor()
    {
        return m_ShipFloor;
    }
    public float GetShipX()
    {
        return m_ShipX;
    }
}
