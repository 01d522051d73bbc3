/*
 * Shows exactly one of the cup's sticker objects, chosen by index, and saves that index.
 * SetSticker wraps the index modulo the sticker count; for example, 7 with 3 stickers shows
 * sticker 1.
 */
using UnityEngine;

public class PandoraCupStickers : InteractableObject
{
    [SerializeField]
    protected Transform[] m_Stickers;

    protected int m_Index;

    public void SetSticker(int i)
    {
        // A negative i gives a negative remainder in C#, so no sticker is shown; zero stickers
        // throws a divide-by-zero.
        m_Index = i % m_Stickers.Length;
        Refresh();
    }

    protected void Refresh()
    {
        for(int i=0;i< m_Stickers.Length; i++)
        {
            m_Stickers[i].gameObject.SetActive(i == m_Index);
        }
    }

    public override StateMicroSaveData GetState()
    {
        return new IntMicroSaveData() { ValueI = m_Index };

    }

    public override void ApplyState(StateMicroSaveData data)
    {
        IntMicroSaveData d = (IntMicroSaveData)data;
        // A loaded index is used without wrapping.
        m_Index = d.ValueI;
        Refresh();
    }
}
