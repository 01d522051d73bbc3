/*
 * Gives each gift box a look that depends only on its parent object's id string. Init hashes the
 * truncated id plus "Marker" and reduces the hash modulo each option array. That picks a bottom
 * pattern, a top pattern, the main, secondary and m_Ru colors, and a smile. It then tints the
 * renderers and leaves only the chosen children active.
 */
using UnityEngine;

public class GiftVisualization : InteractableObject
{
    [SerializeField] protected Transform m_Body;
    [SerializeField] protected Transform m_Shadow;
    [SerializeField] protected Transform m_Ru;
    [SerializeField] protected Transform[] m_TopPatern;
    [SerializeField] protected Transform[] m_DownPatern;
    [SerializeField] protected Color[] m_MainColor;
    [SerializeField] protected Color[] m_SecColor;
    [SerializeField] protected Color[] m_RuColor;
    [SerializeField] protected Transform[] m_Smiles;

    protected override void Init()
    {
        base.Init();
        // Example: with a hash of -7 and three bottom patterns, Abs gives 7, and 7 % 3 picks index
        // 1.
        int hash =RegistratorNamesAndIds.TruncateId( GetParentObject().GetId() + "Marker").GetHashCode();
        int dw = Mathf.Abs(hash) % m_DownPatern.Length;
        hash=hash.ToString().GetHashCode();
        int td = Mathf.Abs(hash) % m_TopPatern.Length;
        hash=hash.ToString().GetHashCode();
        // mc and sc come from the same hash value, each used as an index into its own array.
        Color mc = m_MainColor[Mathf.Abs(hash) % m_MainColor.Length];
        Color sc = m_SecColor[Mathf.Abs(hash) % m_SecColor.Length];
        hash=hash.ToString().GetHashCode();
        Color rc = m_RuColor[Mathf.Abs(hash) % m_RuColor.Length];
        hash=hash.ToString().GetHashCode();
        int dsm = Mathf.Abs(hash) % m_Smiles.Length;
        // Tinting is skipped for transforms without a MeshRenderer. Reading .material gives that
        // renderer its own material instance, so other boxes keep their colors.
        if(m_Body.GetComponent<MeshRenderer>()!=null)
        m_Body.GetComponent<MeshRenderer>().material.color = mc;
        for (int i = 0; i < m_DownPatern.Length; i++)
        {
            if(m_DownPatern[i].GetComponent<MeshRenderer>()!=null)
            m_DownPatern[i].GetComponent<MeshRenderer>().material.color = sc;
            // Only the chosen pattern stays active. All the others are hidden, whatever state the
            // prefab gave them.
            m_DownPatern[i].gameObject.SetActive(i==dw);
        }
        for (int i = 0; i < m_TopPatern.Length; i++)
        {
            if(m_TopPatern[i].GetComponent<MeshRenderer>()!=null)
            m_TopPatern[i].GetComponent<MeshRenderer>().material.color = sc;
            m_TopPatern[i].gameObject.SetActive(i==td);
        }
        if(m_Ru.GetComponent<MeshRenderer>()!=null)
        m_Ru.GetComponent<MeshRenderer>().material.color = rc;
        // The shadow gets the secondary color scaled to 70% in each RGB channel, with alpha
        // unchanged.
        sc.r *= 0.7f;
        sc.g *= 0.7f;
        sc.b *= 0.7f;
        if(m_Shadow.GetComponent<MeshRenderer>()!=null)
        m_Shadow.GetComponent<MeshRenderer>().material.color = sc;
        for (int i = 0; i < m_Smiles.Length; i++)
        {
            m_Smiles[i].gameObject.SetActive(i == dsm);
        }

    }
}
