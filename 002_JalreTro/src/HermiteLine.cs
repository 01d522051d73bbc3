/*
 * Each LateUpdate, also in edit mode, draws one Hermite segment over exactly four transforms into
 * a LineRenderer.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class HermiteLine : MonoBehaviour
{
    [SerializeField]
    protected LineRenderer m_Renderer;
    [SerializeField]
    protected List<Transform> m_A;
    [SerializeField]
    protected float m_Tension, m_Bias;
    [SerializeField]
    protected float m_NormalizedMul;

    protected void LateUpdate()
    {
        // Any count other than four leaves the renderer untouched.
        if (m_A.Count != 4)
        {
            return;
        }

        List<Vector3> fills = new List<Vector3>();
        Vector3[] arr = new Vector3[m_A.Count];
        for (int j = 0; j < arr.Length; j++)
        {
            arr[j] = m_A[j].position;
        }

        // The outer control points keep only their direction: each is placed m_NormalizedMul from
        // its neighbour, so its real distance no longer shapes the curve.
        arr[0] = arr[1] + (arr[0] - arr[1]).normalized * m_NormalizedMul;
        arr[3] = arr[2] + (arr[3] - arr[2]).normalized * m_NormalizedMul;
        fills.Add(arr[1]); // first fill
        // Fixed sampling: arr[1], then 49 samples at t = 0.02 to 0.98, then arr[2], which is 51
        // positions in all.
        for (int i = 1; i < 50; i++)
        {
            float f = i / 50.0f;
            fills.Add(Geometry.Hermite3D(arr, 0, f, m_Tension, m_Bias));
        }
        fills.Add(arr[2]); // last fill

        m_Renderer.positionCount = fills.Count;
        m_Renderer.SetPositions(fills.ToArray());
    }
}
