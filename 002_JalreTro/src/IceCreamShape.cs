/*
 * Ice cream with a topping and a bottom, each picked by index from a sprite list. The two indices
 * are all the saved state holds, and ApplyState redraws both and shows the topping at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class IceCreamMicroSaveData : StateMicroSaveData
{
    public int TopNr;
    public int BotNr;
}

public class IceCreamShape : InteractableObject
{

    [SerializeField] protected List<Sprite> m_ToppingsSprites;
    /// <summary>
    /// Parallel to m_ToppingsSprites: the same index gives the food colour.
    /// </summary>
    [SerializeField] protected List<Color32> m_ColorsByTopping;
    [SerializeField] protected List<Sprite> m_BottomsSprite;
    [SerializeField] protected FoodParameters m_FoodParametersScript;
    [SerializeField] protected SpriteRenderer m_BottomRenderer;
    [SerializeField] protected SpriteRenderer m_TopRenderer;
    [SerializeField] protected OptiTwoStateAnimationController m_TopAnimation;

    protected int m_TopNr;
    protected int m_BotNr;

    public void ShowTopping()
    {
        m_TopAnimation.Play(true, false);
    }

    public void SetRandomTopping()
    {
        // Random.Range with ints excludes the maximum, so the index runs from 0 to Count minus
        // one.
        m_TopNr = Random.Range(0, m_ToppingsSprites.Count);
        ChangeTopping(m_TopNr);
    }

    public void SetRandomBottom()
    {
        m_BotNr = Random.Range(0, m_BottomsSprite.Count);
        ChangeBottom(m_TopNr);
    }

    protected void ChangeTopping(int index)
    {
        m_TopRenderer.sprite = m_ToppingsSprites[index];
        m_FoodParametersScript.m_Color = m_ColorsByTopping[index];
    }
    protected void ChangeBottom(int index)
    {
        m_BottomRenderer.sprite = m_BottomsSprite[m_BotNr];
    }

    public override StateMicroSaveData GetState()
    {
        // Only the indices are stored; the sprites are rebuilt from them on apply.
        return new IceCreamMicroSaveData { TopNr = m_TopNr, BotNr = m_BotNr };
    }

    public override void ApplyState(StateMicroSaveData data)
    {
        var state = (IceCreamMicroSaveData)data;
        m_TopNr = state.TopNr; 
        m_BotNr = state.BotNr;
        ChangeTopping(m_TopNr);
        ChangeBottom(m_BotNr);

        // Shows the topping with the silent flag set, unlike ShowTopping.
        m_TopAnimation.Play(true, true);
    }
}
