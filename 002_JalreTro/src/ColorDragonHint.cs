/*
 * Shows the fire refill hint at the HintPosition marker and drives it by the remaining fire
 * fraction, which is clamped to 0..1.
 */
using UnityEngine;

public class ColorDragonHint : ProceduralHint
{
	protected float m_Proc;
	
	public void PostCharacterCreate()
	{
		m_Center = m_Destination = this.FindInObjectScope("HintPosition");
	}
	
	public override void StartHint()
	{
		base.StartHint();
		
		RefreshProc();
	}
	
	public void SetProc(float p)
	{
		m_Proc = Mathf.Clamp01(p);
		RefreshProc();						
	}
	
	/// <summary>
	/// Each refresh sets the factor animations and plays the hint's video for the fraction. If the
	/// video's start flag was set, it is cleared and this refresh stops there. Otherwise the blink
	/// animation runs only when the fraction is below 0.0001, and when it is off, every blink child
	/// is switched on.
	/// </summary>
	protected void RefreshProc()
	{
		if (m_Hint != null)
		{
			Transform tr = m_Hint.GetObject().transform; 
			StaticRunChilds<OptiMomentFactorAnimation>(tr, m => m.SetF(m_Proc));
            DragonOilTipsVideo dragonOilTipsVideo = tr.GetComponent<DragonOilTipsVideo>();
            dragonOilTipsVideo.PlayVideo(m_Proc);
            if (dragonOilTipsVideo.startFlag)
            {
                dragonOilTipsVideo.startFlag = false;
                return;
            }
			
			Transform blink = InteractableObject.FindInObjectScope(tr, "Blink");
			bool needBlink = m_Proc < 0.0001f;
			if (blink)
				blink.GetComponent<Animation>().enabled = needBlink;
			if (!needBlink)
			{
				foreach (Transform p in GameObjectHelper.GetChildTransforms(blink))
				{
					p.gameObject.SetActive(true);
				}
			}
		}
	}
}
