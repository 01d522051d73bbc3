/*
 * A hub that tracks registered DynamicObjects that have a BubblesEffect, skipping levitating ones.
 * Every third fixed frame it adds a bubble entity of its configured type to each tracked object
 * and turns off any WetEffect under it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PutosPositionHub : PositionHub
{
	[SerializeField]
	protected PutosSpriteType m_PutosType;
	protected List<BubblesEffect> m_PutosAbleObjects = new List<BubblesEffect>();

	//DrawHub Uses SetDirty to invoke xchange, so not any other special effort will be done.
	public override void OnRegister(PositionBase p, bool leviathating)
	{
		// Levitating objects are never tracked by this hub.
		if(!leviathating)
		{
			var owner = p.GetParentObject();
			if (owner is DynamicObject)
			{
				var wet = owner.GetComponent<BubblesEffect>();
				if (wet != null)
				{
					m_PutosAbleObjects.Add(wet);
				}
			}
		}
	}
	/// <summary>
	/// Removal ignores the levitation flag, and removing an object that was never added changes
	/// nothing.
	/// </summary>
	public override void OnUnregister(PositionBase p)
	{
		var owner = p.GetParentObject();
		if (owner is DynamicObject)
		{
			var wet = owner.GetComponent<BubblesEffect>();
			if (wet != null)
			{
				m_PutosAbleObjects.Remove(wet);
			}
		}
	}

	protected void FixedUpdate()
	{
		//No need to too much for wet.
		if(AdvancedTime.Instance.GetFixedFrame() % 3 == 0)
		{
			foreach (BubblesEffect be in m_PutosAbleObjects)
			{
				be.AddRandomBubbleEntity(m_PutosType);

				//Effect removing system
				be.RunChilds<WetEffect>((WetEffect w) => 
				{
					if(w.IsOn())
					{
						w.SetOn(false);
					}
				});
			}
		}
	}
}
