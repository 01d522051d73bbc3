/*
 * Sets the Fly clip's speed so one play lasts `length` seconds; for example, a 2 s clip with
 * length 4 gets speed 0.5.
 */
using UnityEngine;

public class ColorDragonHeadSmallAnimator : ColorDragonSmallAnimator
{
	public void SetFlyLength(float length)
	{
		this.Run<Animation>(a=>
		{
			var l = a["Fly"].length / length;
			a["Fly"].speed = l;
		});
	}
}
