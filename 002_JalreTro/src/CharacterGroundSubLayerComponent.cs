/*
 * Adjusts a character's placement for the ground sub-layer it stands on and can trigger the
 * expression the layer asks for. Sand and Pool lower it by fixed amounts. Ocean sinks it by its
 * full drawn height and Clouds by 30 percent of it, each scaled through the DynamicScaler scale.
 */
using UnityEngine;

public class CharacterGroundSubLayerComponent : GroundSubLayerComponent
{
	public override void UpdatePositionRotationScale(GroundSubLayer layer, ref Vector3 position, ref Vector3 rotation, ref Vector3 scale)
	{
		if (layer.GetCharacterExpression() != ExpressionType.Default)
		{
			// The layer's expression plays 0.7 seconds later, once only and with sound.
			Run<CharacterEmotions>((e) =>
			{
				e.PlayExpressionDelayed(layer.GetCharacterExpression(), 0.7f, false, false);
			});
		}

		SubLayerType type = layer.GetSubLayerType();
		
		switch (type)
		{
			case SubLayerType.Sand:
				position.y -= 0.1f;
				break;
			case SubLayerType.Pool:
				position.y -= 0.2f;
				break;
			case SubLayerType.Ocean:
				Vector3 difO = Vector3.zero;
				
				Run<ObjectBottom>((b) =>
				{
						
					difO.y -= b.GetDrawnHeight();
					
					Run<DynamicScaler>((s) =>
					{
						difO = GameObjectHelper.MulVector(difO, s.GetScale());
					});				
					
				});
				
				position += difO;
				
				break;
			case SubLayerType.Clouds:
				Vector3 difI = Vector3.zero;
				
				Run<ObjectBottom>((b) =>
				{
					
					
					// A drawn height of 2 gives a -0.6 offset before scaling.
					difI.y -= 0.3f * b.GetDrawnHeight();
					
					Run<DynamicScaler>((s) =>
					{
						difI = GameObjectHelper.MulVector(difI, s.GetScale());
					});
				});
				
				position += difI;
				
				break;
		}

	}
}
