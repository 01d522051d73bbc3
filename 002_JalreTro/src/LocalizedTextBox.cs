/*
 * After each translation, rescales a TextMesh's character size so its rendered bounds fit inside
 * the m_Box width and height. It can optionally repeat the fit at the end of the frame, and it
 * also runs in edit mode.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class LocalizedTextBox : LocalizedText
{
    [SerializeField] protected Vector2 m_Box;
    [SerializeField] protected bool m_DelayedTranslate;

    protected override void Translate_Internal(string t)
    {
        base.Translate_Internal(t);
        AutoSize();

        if (m_DelayedTranslate)
        {
            StartCoroutine(DelayedAutoSize());
        }
    }

    protected void AutoSize()
    {
        if (m_TextMesh != null)
        {
            float charSize = m_TextMesh.characterSize;

            MeshRenderer mr = m_TextMesh.GetComponent<MeshRenderer>();
            if (mr != null)
            {
                Vector3 size = mr.bounds.size;
                if ((size.x > 0f) && (size.y > 0f))
                {
                    float xFactor = m_Box.x / size.x;
                    float yFactor = m_Box.y / size.y;
                    // The smaller ratio keeps both axes inside the box. A 4x1 box around 8x1
                    // bounds gives factors 0.5 and 1, so the character size is halved.
                    float f = Mathf.Min(xFactor, yFactor);

                    if (f > 0f)
                    {
                        m_TextMesh.characterSize = charSize*f;
                    }
                }
            }
        }
    }

    protected IEnumerator DelayedAutoSize()
    {
        yield return new WaitForEndOfFrame();
        AutoSize();
    }

}
