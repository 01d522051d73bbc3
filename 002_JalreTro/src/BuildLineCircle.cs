/*
 * An editor button that fills the LineRenderer with 60 points on a unit circle in the XY plane,
 * spaced 6 degrees apart, and logs each point.
 */
using Sirenix.OdinInspector;
using UnityEngine;

public class BuildLineCircle : MonoBehaviour
{
    [Button]
    public void Build()
    {
        Vector3[] news = new Vector3[60];

        for (int i = 0; i < 60; i++)
        {
            Vector3 v = new Vector3(1f, 0f, 0f);

            // For example, i = 15 gives 90 degrees and the point (0, 1, 0).
            float curA = i * 6f;

            Quaternion q = new Quaternion { eulerAngles = new Vector3(0, 0, curA) };

            v = q * v;

            news[i] = v;

            Debug.Log(i + " " + news[i]);
        }

        Debug.Log(news.Length);

        GetComponent<LineRenderer>().positionCount = news.Length;
        GetComponent<LineRenderer>().SetPositions(news);
    }
}
