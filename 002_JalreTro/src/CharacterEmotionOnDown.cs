/*
 * On press, logs the name of each child CharacterEmotions, then asks each one to play the
 * configured expression after m_Delay seconds.
 */
using UnityEngine;

public class CharacterEmotionOnDown : InteractableObject
{
    [SerializeField]
    protected ExpressionType m_Expression;
    [SerializeField]
    protected float m_Delay;

    public override void ActionDown(Vector3 mousePosition, int index)
    {
        base.ActionDown(mousePosition, index);

        this.RunChilds<CharacterEmotions>(e =>
        {
            Debug.Log(e.name);
        });

        this.RunChilds<CharacterEmotions>(e =>
        {
            e.PlayExpressionDelayed(m_Expression, m_Delay, false, false);
        });
    }
}
