/*
 * Spawns m_Count bird prefabs as children of this spot when it awakes; a count of zero or less
 * spawns none.
 */
using UnityEngine;

public class BirdsSpot : AdvancedMonoBehaviour
{
    [SerializeField]
    protected int m_Count;

    [SerializeField]
    protected GameObject m_Prefab;

    protected void Awake()
    {
        for (int i=0; i< m_Count; ++i)
        {
            GameObject birdGO = Instantiate(m_Prefab) as GameObject;           
            birdGO.transform.parent = this.transform;
            GameObjectHelper.Identity(birdGO.transform);

            BirdEntity bird = birdGO.GetComponent<BirdEntity>();
            // Init runs after parenting and the transform reset, so the center each bird records
            // is taken under the spot.
            bird.Init();
        }
    }
}
