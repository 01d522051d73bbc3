/*
 * Reports which gameplay zone is on screen. On every 25th physics step while the app has focus, a
 * ray from the game camera's screen centre is cast against 2D colliders on Layer. A hit carrying a
 * GamePlayZone sends "world-zoneName" to AnalyticsManager. Nothing is sent when the camera is
 * missing or disabled, there is no World, or the world name is empty. Each GamePlayZone registers
 * with Instance in its Start, so the manager must exist first.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsScreenZonesManager: AdvancedMonoBehaviour
{
    public static AnalyticsScreenZonesManager Instance;
    public GameObject GameCamera;
    public LayerMask Layer;
    protected Camera m_Camera;
    protected float m_LastTime;
    protected int m_Iterations;
    protected List<GamePlayZone> m_Zones = new List<GamePlayZone>(); 
    public AnalyticsScreenZonesManager()
    {
        InstanceStart(ref Instance);
    }
    protected void OnDestroy()
    {
        InstanceStop(ref Instance);
    }
    public override void Start()
    {
        if(GameCamera!=null)
        {
            m_Camera = GameCamera.GetComponent<Camera>();
        }
        m_LastTime = Time.realtimeSinceStartup;
    }
    void FixedUpdate()
    {
        if(Application.isFocused)
        {
            m_Iterations++;
            // With a fixed step of 0.02 s, this samples once every 0.5 s.
            if (m_Iterations % 25 == 0)
            {
                if (m_Camera != null && m_Camera.enabled)
                {
                    if (World.Instance != null)
                    {
                        Vector3 o = m_Camera.ScreenPointToRay(new Vector2(Screen.width / 2F, Screen.height / 2F)).origin;
                        // The ray starts at the screen-centre point and points along +z.
                        // GetRayIntersection tests 2D colliders along the ray up to a distance of
                        // 100.
                        Ray ray = new Ray(o, new Vector3(0, 0, 1000));
                        RaycastHit2D hit = Physics2D.GetRayIntersection(ray, 100F, Layer);
                        if (hit.collider != null)
                        {
                            GamePlayZone gamePlayZone = hit.collider.GetComponent<GamePlayZone>();
                            if (gamePlayZone != null)
                            {
                                string world = World.Instance.GetWorld();
                                if (world != string.Empty)
                                {
                                    AnalyticsManager.Instance.SetScreen(world + "-" + gamePlayZone.zoneName);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    public void Register(GamePlayZone z)
    {
        m_Zones.Add(z);
    }
}
public class GamePlayZone: MonoBehaviour
{
    public string zoneName;
    void Start()
    {
        AnalyticsScreenZonesManager.Instance.Register(this);
    }
}
