/*
 * Treats the text that a Text or TextMesh holds at Awake as a lookup key and replaces it with the
 * value from LanguageManager. Translate runs again each time the object is enabled. It rewrites
 * the text only when the returned language differs from the one last applied. ReTranslate re-reads
 * the key from the current text and resets the language, so the next translation always writes.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;

public class LocalizedText : MonoBehaviour
{
    protected string m_TextKey;
    protected SystemLanguage m_CurLanguage;
    protected Text m_Text;
    protected TextMesh m_TextMesh;

    protected void Awake()
    {
        m_Text = GetComponent<Text>();
        m_TextMesh = GetComponent<TextMesh>();
        ReTranslate();
    }

    protected void OnEnable()
    {
        Translate();
    }

    public void ReTranslate()
    {
        if (m_Text != null)
        {
            m_TextKey = m_Text.text;
        }

        if (m_TextMesh != null)
        {
            m_TextKey = m_TextMesh.text;
        }

        m_CurLanguage = SystemLanguage.Unknown;

        Translate();
    }

    public void Translate()
    {
        if (LanguageManager.Instance != null)
        {
            SystemLanguage lang;
            string value = LanguageManager.Instance.GetTextValue(m_TextKey, out lang);
            if (lang != m_CurLanguage)
            {
                Translate_Internal(value);
                m_CurLanguage = lang;
            }
        }
    }

    protected virtual void Translate_Internal(string t)
    {
        if (m_Text != null)
        {
            m_Text.text = t;
            // Flagging the RectTransform and calling SetAllDirty make the UI rebuild its layout
            // and mesh for the new string.
            Transform yourTransform = m_Text.GetComponent<RectTransform>();
            if (yourTransform != null)
                yourTransform.hasChanged = true;
            m_Text.SetAllDirty();
        }

        if (m_TextMesh != null)
        {
            m_TextMesh.text = t;
        }
    }
}
