/*
 * Makes a character's mouth a liquid taker that plays drinking expressions while liquid is poured
 * into it. Pouring starts a looping Drink expression. Ending it restores the default face and
 * queues a Smile one second later. Positive intake with liquid parameters is handed to a
 * MagicDrinkResolver on the parent object before the base class changes the level.
 */
using UnityEngine;

public class MouthDrinker : LiquidUnlimitedTakerContainer
{
	protected CharacterBase m_CharacterParent;

	protected override void Init()
	{
		base.Init();

		// Cached once; the pour callbacks rely on a CharacterBase above this object.
		m_CharacterParent = GetComponentInParent<CharacterBase>();
	}

	protected override LiquidContainer GetClosestTarget()
	{
		return null;
	}

	public override void StartToBePoured(LiquidContainer master)
	{
		m_CharacterParent.Run<CharacterEmotions>((e) =>
		{
			// Looping keeps Drink on until EndToBePoured replaces it.
			e.PlayExpression(ExpressionType.Drink, true, false);
		});
	}

	public override void EndToBePoured(LiquidContainer master)
	{
		m_CharacterParent.Run<CharacterEmotions>((e) =>
		{
			e.PlayExpression(ExpressionType.Default, false, false);
		});

		m_CharacterParent.Run<CharacterEmotions>((e) =>
		{
			e.PlayExpressionDelayed(ExpressionType.Smile, 1f, false, false);
		});
	}

	protected override bool IsBusy()
	{
		bool result = false;

		// Busy while the parent's DrinkDecisionType is on.
		GetParentObject().Run<BehaviourDecisionBase>((d) =>
		{
			DrinkDecisionType drink = d.Get<DrinkDecisionType>();

			if (drink != null)
			{
				result = drink.IsOn();
			}
		});

		return result;
	}

	public override StateMicroSaveData GetState()
	{
		// No save this
		return null;
	}

	public override int ChangeLiquidLevel(int delta, LiquidContainer source, LiquidParameters parameters, Color c = default(Color), bool ignoreDeltaForColor = false)
	{
		// Only positive deltas that carry parameters are resolved; spills and parameterless
		// changes go straight to the base.
		if (delta > 0 && parameters != null)
		{
			MagicDrinkResolver drinkResolver = GetParentObject().GetComponent<MagicDrinkResolver>();

			if (drinkResolver == null)
			{
				// The resolver is added on the first such drink and reused afterwards.
				drinkResolver = GetParentObject().gameObject.AddComponent<MagicDrinkResolver>();
			}

			drinkResolver.Resolve(parameters);
		}

		return base.ChangeLiquidLevel(delta, source, parameters, c, ignoreDeltaForColor);
	}
}
