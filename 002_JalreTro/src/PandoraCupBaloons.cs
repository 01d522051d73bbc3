/*
 * Gives each balloon a random colour when it wakes, keeps the balloons hidden after load, and lets
 * them float away when the cup is taken. Taken records each balloon root's world position and
 * detaches it. For the next 4 seconds, Update lifts each root at a speed that grows over time and
 * depends on its index, then hides the roots.
 */
using UnityEngine;

public class PandoraCupBaloons : InteractableObject
{
    [SerializeField]
    protected Transform[] m_BaloonsRoot;
    [SerializeField]
    protected SpriteRenderer[] m_Baloons;
    [SerializeField]
    protected Color[] m_Colors;

    /// <summary>
    /// Parallel to m_BaloonsRoot; Update moves these stored positions and writes them back.
    /// </summary>
    protected Vector3[] m_BaloonsPositions;
    protected float m_Time;
    protected float m_Speed = 0.5f;

    protected override void Init()
    {
        base.Init();
        m_BaloonsPositions = new Vector3[m_BaloonsRoot.Length];
    }

    public void Taken()
    {
        for (int i = 0; i < m_BaloonsRoot.Length; i++)
        {
            m_BaloonsPositions[i] = m_BaloonsRoot[i].position;
            // Detaching leaves the balloons in place when the cup moves, so they rise from where
            // they were taken.
            m_BaloonsRoot[i].parent = null;
        }

        m_Time = 4;
    }

    protected override void Awake()
    {
        // Reseeding Unity's global Random with f, then f+10, f+21 and so on gives each balloon its
        // own colour pick. It also leaves the global generator reseeded afterwards.
        int f = Random.Range(0, 1000000);

        for (int i = 0; i < m_Baloons.Length; i++)
        {
            Random.InitState(f);
            // The modulo keeps the index inside m_Colors. An empty m_Colors throws a
            // divide-by-zero here.
            int index = Random.Range(0, 10000) % m_Colors.Length;
            f += 10 + i;
            m_Baloons[i].color = m_Colors[index];
        }
    }

    public override void PostLoad()
    {
        base.PostLoad();

        foreach (var item in m_BaloonsRoot)
        {
            item.gameObject.SetActive(false);
        }
    }

    protected void Update()
    {
        if(m_Time>0)
        {
            m_Time -= Time.deltaTime;
            // Speed grows by 2 per second and is not reset by Taken.
            m_Speed += 2 * Time.deltaTime;
            for (int i = 0; i < m_BaloonsRoot.Length; i++)
            {
                // Rise rate is (i+1)*0.5 plus the current speed. On the first frame, balloon 0
                // rises at about 1.0 unit/s and balloon 2 at about 2.0.
                m_BaloonsPositions[i] += new Vector3(0, ((i + 1) * 0.5f+ m_Speed) *Time.deltaTime,0);
                m_BaloonsRoot[i].position = m_BaloonsPositions[i];
            }

            // Runs on the frame the timer crosses zero, so balloons are hidden once their flight
            // ends.
            if(m_Time<=0)
            {
                foreach (var item in m_BaloonsRoot)
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
    }
}
