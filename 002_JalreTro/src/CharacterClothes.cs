/*
 * The outfit a character wears, by ClothesManager id (-1 for the outfit it was made with).
 * ApplyClothes dresses it through ClothesManager; an interactive change to the outfit it already
 * wears is refused. The skirt mesh and material that ClothesManager copies for each outfit are
 * owned here and destroyed when replaced. The id is the saved state.
 */
using UnityEngine;

public class CharacterClothes : InteractableObject
{
    protected int m_ClothesId = -1;
    protected Mesh m_SkirtMesh;
    protected Material m_SkirtMaterial;

    public bool ApplyClothes(int id, bool interactive)
    {
        if (ClothesManager.Instance == null || (interactive && id == m_ClothesId))
            return false;

        ClothesManager.Instance.ApplyClothes(this, id);
        m_ClothesId = id;
        return true;
    }

    public int GetClothesId()
    {
        return m_ClothesId;
    }

    public void SetSkirtMeshAndMaterial(Mesh mesh, Material material)
    {
        if (m_SkirtMesh != null && m_SkirtMesh != mesh)
            Destroy(m_SkirtMesh);
        if (m_SkirtMaterial != null && m_SkirtMaterial != material)
            Destroy(m_SkirtMaterial);

        m_SkirtMesh = mesh;
        m_SkirtMaterial = material;
    }

    public override StateMicroSaveData GetState()
    {
        // The original outfit needs nothing saved.
        if (m_ClothesId < 0)
            return null;
        return new IntMicroSaveData() { ValueI = m_ClothesId };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        if (data is IntMicroSaveData)
            ApplyClothes(((IntMicroSaveData)data).ValueI, false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        SetSkirtMeshAndMaterial(null, null);
    }
}
