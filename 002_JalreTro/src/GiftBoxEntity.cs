/*
 * Opens a gift box into its set of prefabs and fits them onto one main figure. Unpack spawns one
 * object per prefab at the box's parent object, shrinks it and gives it a "PostDrag" placement
 * model. MoveObjects then finds the main figure and each accessory through GetObject, which
 * compares the names after RegistratorNamesAndIds.TruncateId. It fast-mounts hats, necklaces and
 * faces, and snaps the snap parts onto the matching triggers under the main figure. Last, every
 * spawned object that has CharacterEmotions gets a delayed laugh. The id strings must equal the
 * spawned names after TruncateId, or GetObject returns null.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftBoxEntity : InteractableObject
{
    /// <summary>
    /// Each entry spawns one object, and Unpack returns them in this array's order.
    /// </summary>
    [SerializeField] protected GameObject[] m_Prefab;
    /// <summary>
    /// Id of the figure that the accessories attach to. When it is empty, no mounting or snapping
    /// happens and only the laugh runs.
    /// </summary>
    [SerializeField] protected string m_MainObject;
    [SerializeField] protected string m_HatObject;
    [SerializeField] protected string m_NeckleObject;
    [SerializeField] protected string m_FaceObject;
    /// <summary>
    /// Ids of the parts snapped onto the main figure's SnapperHolders. An empty array skips
    /// snapping.
    /// </summary>
    [SerializeField] protected string[] m_SnapObjects;
    /// <summary>
    /// Extra offset added to every spawned object's game position, on top of the fixed (0, 0.05,
    /// 0.1) lift.
    /// </summary>
    [SerializeField] protected Vector3 m_Displacement;

    /// <summary>
    /// Reads both positions from the box's parent object, whose DynamicPosition must exist. It
    /// returns the spawned objects in prefab order, already mounted.
    /// </summary>
    public GameObject[] Unpack(Transform parent)
    {
        Vector3 parentGameObjectPosition = GetParentObject().GetComponent<DynamicPosition>().GetGamePosition();
        Vector3 parentGameObjectRenderPosition = GetParentObject().GetComponent<DynamicPosition>().GetRenderPosition();
        GameObject[] rObj = new GameObject[m_Prefab.Length];
        for (int i = 0; i < m_Prefab.Length; i++)
        {
            // The object is created at the render position and then moved below to the game-space
            // position, so the two positions can differ.
            GameObject cObj = ObjectInstanceCreator.StaticCreateObject(m_Prefab[i], parentGameObjectRenderPosition,
                Quaternion.identity, 1);
            DynamicObject dObj = cObj.GetComponent<DynamicObject>();
            cObj.transform.parent = parent;
            // Example: a game position of (2, 1, 5) with zero displacement gives (2, 1.05, 5.1).
            Vector3 finalPosition = parentGameObjectPosition + new Vector3(0, 0.05f, 0.1f) + m_Displacement;
            cObj.transform.position = finalPosition;
            // Sets DynamicPosition's game position to the same point as the transform, so the two
            // agree.
            AdvancedMonoBehaviour.StaticRun<DynamicPosition>(cObj.transform, dp => { dp.SetGamePosition(finalPosition); });
            // Every spawned object starts at one hundredth of unit scale.
            cObj.transform.localScale = 0.01f * Vector3.one;
            dObj.Run<BehaviourModelBase>(b => { b.CreatePlacementModel("PostDrag"); });
            rObj[i] = cObj;
        }

        // Mounting runs only after every prefab is spawned, because the lookups search the whole
        // array by name.
        MoveObjects(rObj);
        return rObj;
    }

    


    /// <summary>
    /// Each accessory kind runs only when its own id and the main id are both set. Every trigger
    /// under the main figure is paired with every mount under the accessory, so one trigger and one
    /// mount make a single FastMount call.
    /// </summary>
    protected void MoveObjects(GameObject[] objects)
    {
        if (!string.IsNullOrEmpty(m_HatObject) && !string.IsNullOrEmpty(m_MainObject))
        {
            GameObject mainObject = GetObject(objects, m_MainObject);
            GameObject hatObject = GetObject(objects, m_HatObject);
            AdvancedMonoBehaviour.StaticRunChilds<HatTrigger>(mainObject.transform, t =>
            {
                AdvancedMonoBehaviour.StaticRunChilds<HatMount>(hatObject.transform, m => { t.FastMount(m); });
            });
        }

        if (!string.IsNullOrEmpty(m_NeckleObject) && !string.IsNullOrEmpty(m_MainObject))
        {
            GameObject mainObject = GetObject(objects, m_MainObject);
            GameObject neckleObject = GetObject(objects, m_NeckleObject);
            AdvancedMonoBehaviour.StaticRunChilds<CharacterNeckleTrigger>(mainObject.transform, t =>
            {
                AdvancedMonoBehaviour.StaticRunChilds<NeckleMount>(neckleObject.transform, m => { t.FastMount(m); });
            });
        }

        if (!string.IsNullOrEmpty(m_FaceObject) && !string.IsNullOrEmpty(m_MainObject))
        {
            GameObject mainObject = GetObject(objects, m_MainObject);
            GameObject faceObject = GetObject(objects, m_FaceObject);
            AdvancedMonoBehaviour.StaticRunChilds<CharacterFaceTrigger>(mainObject.transform, t =>
            {
                AdvancedMonoBehaviour.StaticRunChilds<FaceMount>(faceObject.transform, m => { t.FastMount(m); });
            });
        }

        if (m_SnapObjects.Length > 0 && !string.IsNullOrEmpty(m_MainObject))
        {
            GameObject mainObject = GetObject(objects, m_MainObject);
            // Each snap id is looked up on its own, and all of its Snappers go to every
            // SnapperHolder under the main figure.
            foreach (var snapObjectId in m_SnapObjects)
            {
                GameObject snapObject = GetObject(objects, snapObjectId);
                AdvancedMonoBehaviour.StaticRunChilds<SnapperHolder>(mainObject.transform, t =>
                {
                    AdvancedMonoBehaviour.StaticRunChilds<Snapper>(snapObject.transform, m => { t.FastSnap(m); });
                });
            }
        }
        
        // Runs for all spawned objects, mounted or not, and queues a Laugh with a delay of 1 on
        // each CharacterEmotions child.
        foreach (var o in objects)
        {
            AdvancedMonoBehaviour.StaticRunChilds<CharacterEmotions>(o.transform, t =>
            {
                t.PlayExpressionDelayed(ExpressionType.Laugh, 1f);
            });
        }
    }
    /// <summary>
    /// Linear search that returns the first object whose truncated name equals n, or null. When
    /// names repeat, the earlier prefab wins.
    /// </summary>
    protected GameObject GetObject(GameObject[] objs, string n)
    {
        foreach (var o in objs)
        {
            if (n == RegistratorNamesAndIds.TruncateId(o.name))
            {
                return o;
            }
        }
        return null;
    }
}
