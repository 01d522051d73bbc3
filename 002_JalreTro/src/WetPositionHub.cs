/*
 * A hub that tracks registered non-levitating DynamicObjects that have a WetEffect. Every third
 * fixed frame it switches each one's wet effect on and removes one bubble entity from the top of
 * every BubblesEffect under it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WetPositionHub : PositionHub
{
	protected List<WetEffect> m_WetAbleObjects = new List<WetEffect>();

	//DrawHub Uses SetDirty to invoke xchange, so not any other special effort will be done.
	public override void OnRegister(PositionBase p, bool leviathating)
	{
		if(!leviathating)
		{
			var owner = p.GetParentObject();
			if (owner is DynamicObject)
			{
				var wet = owner.GetComponent<WetEffect>();
				if (wet != null)
				{
					m_WetAbleObjects.Add(wet);
				}
			}
		}
	}
	public override void OnUnregister(PositionBase p)
	{
		var owner = p.GetParentObject();
		if (owner is DynamicObject)
		{
			var wet = owner.GetComponent<WetEffect>();
			if (wet != null)
			{
				m_WetAbleObjects.Remove(wet);
			}
		}
	}

	protected void FixedUpdate()
	{
		//No need to too much for wet.
		if((AdvancedTime.Instance.GetFixedFrame() + 1) % 3 == 0)
		{
			foreach (WetEffect we in m_WetAbleObjects)
			{
				if (!we.IsOn())
				{
					we.SetOn(true);
				}

				//Effect removing system
				we.RunChilds<BubblesEffect>((BubblesEffect e) => { e.RemoveSingleBubbleEntityFromTop(); });
			}
		}
	}
}
