/*
 * Records potion ingredients as indices, with -1 meaning unset, and reports Type as the liquid
 * type.
 */
using UnityEngine;

public enum MagicIngradientType
{
	Color,
	Type,
	Head,
	Ears,
	Wings,
	Tail
}

public class MagicLiquidParameters : LiquidParameters
{
	public int Color = -1;
	/// <summary>
	/// A Type of 0 or more makes MagicDrinkResolver convert to an animal; a negative one converts
	/// back.
	/// </summary>
	public int Type = -1;
	public int Head = -1;
	public int Ears = -1;
	public int Wings = -1;
	public int Tail = -1;

	/// <summary>
	/// Values outside the enum change nothing.
	/// </summary>
	public void Set(MagicIngradientType t, int v)
	{
		switch (t)
		{
			case MagicIngradientType.Color: Color = v; break;
			case MagicIngradientType.Type: Type = v; break;
			case MagicIngradientType.Head: Head = v; break;
			case MagicIngradientType.Ears: Ears = v; break;
			case MagicIngradientType.Wings: Wings = v; break;
			case MagicIngradientType.Tail: Tail = v; break;
		}
	}

	public override LiquidParameters GetCopy()
	{
		return new MagicLiquidParameters()
		{
			Color = Color,
			Type = Type,
			Head = Head,
			Ears = Ears,
			Wings = Wings,
			Tail = Tail
		};
	}

	public override int GetLiquidType()
	{
		return Type;
	}
}
