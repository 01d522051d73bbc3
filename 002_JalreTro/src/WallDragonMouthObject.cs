/*
 * Creates possible objects in list order, one each, and returns null once the list is used up.
 * AddObjectIfNeeded snaps the new object straight into the empty holder and randomizes it if it is
 * a diamond.
 */
using UnityEngine;

public class WallDragonMouthObject : ObjectInstanceCreator
{
    [SerializeField] protected WallDragonSnapperHolder m_Holder;

    public override GameObject CreateObject()
    {
        if (m_Index >= m_PossibleObjectsToCreate.Count) return null;

        var created = CreateObject(m_Index);
        m_Index++;
        return created;
    }

    /// <summary>
    /// The index counts the objects already given, so it is saved even for a one-entry list.
    /// </summary>
    public override StateMicroSaveData GetState()
    {
        return new ObjectInstanceCreatorMicroSaveData() { Index = m_Index };
    }

    public void AddObjectIfNeeded()
    {
        if (m_Holder.GetAnySnappedSnapper() != null) return;

        var created = CreateObject();
        if (created == null) return;

        m_Holder.FastSnap(created.GetComponent<Snapper>());

        var diamond = created.GetComponent<Diamond>();
        if (diamond != null) diamond.CreateRandomDiamond();
    }
}
