/*
 * Inspector button that creates m_Count empty children on a unit circle. The first child is at (1,
 * 0), and each next one is rotated by 360 / m_Count, for example 90 for four children.
 */
using UnityEngine;
using Sirenix.OdinInspector;

public class CircleGeneration : MonoBehaviour
{
    [SerializeField] protected int m_Count;
    
    [Button("Generate")]
    protected void Generate()
    {
        Vector2 temp = new Vector2(1, 0);
        float angle = 360f / m_Count;
        for (int i = 0; i < m_Count; i++)
        {
            var obj = new GameObject();
            obj.name = i.ToString();
            obj.transform.parent = transform;
            obj.transform.localPosition = temp;

            temp = Geometry.Rotate(temp, angle);
        }
    }
}
