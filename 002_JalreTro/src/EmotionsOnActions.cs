/*
 * Plays one expression on the linked character emotions when the object is pressed and another
 * when it is released, each after its own delay. A delay of zero or less plays the expression at
 * once.
 */
using UnityEngine;

public class EmotionsOnActions : InteractableObject
{
	[SerializeField]
	protected CharacterEmotions m_Emotions;

	[SerializeField]
	protected float m_DownDelay;

	[SerializeField]
	protected float m_UpDelay;

	[SerializeField]
	protected ExpressionType m_DownExpression;
	
	[SerializeField]
	protected ExpressionType m_UpExpression;
    
	

	public override void ActionDown(Vector3 mousePosition, int index)
	{
		base.ActionDown(mousePosition, index);

		if (m_DownDelay > 0f)
		{
            // The delay is passed to the emotions component along with the expression, so this
            // object keeps no timer of its own.
            m_Emotions.Run<CharacterEmotions>(
                (CharacterEmotions e) => 
				{
					e.PlayExpressionDelayed(m_DownExpression, m_DownDelay);
				});
		}
		else
		{
            m_Emotions.Run<CharacterEmotions>(
                (CharacterEmotions e) =>
                {
                    e.PlayExpression(m_DownExpression);
                });
        }
	}

	public override void ActionUp(Vector3 mousePosition)
	{
		base.ActionUp(mousePosition);

        // Release mirrors press, using the up expression and the up delay.
        if (m_UpDelay > 0f)
        {
            m_Emotions.Run<CharacterEmotions>(
                (CharacterEmotions e) =>
                {
                    e.PlayExpressionDelayed(m_UpExpression, m_UpDelay);
                });
        }
        else
        {
            m_Emotions.Run<CharacterEmotions>(
                (CharacterEmotions e) =>
                {
                    e.PlayExpression(m_UpExpression);
                });
        }
    }
}
