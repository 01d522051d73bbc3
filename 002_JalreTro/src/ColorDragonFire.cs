/*
 * Runs the dragon's timed fire breath and its saved state. Index 0 is a default fire loaded with
 * float.MaxValue seconds and no cap. Any other index is a fire type whose time is capped at 30
 * seconds and counts down only while it burns. Enabling the fire starts every ColorDragonFireBase
 * under the folder and sets the Fire expression. When time runs out it switches back to type 0,
 * shows Mad, and relights after two seconds if still pushed. Every time change reports the
 * remaining fraction to ColorDragonHint.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Random=UnityEngine.Random;
using Object=UnityEngine.Object;

[System.Serializable]
public class ColorDragonFireMicroSaveData : StateMicroSaveData
{
	public int Index;
	public float Time;
}

public class ColorDragonFire : InteractableObject
{
	[SerializeField]
	protected Transform m_FireFolder;
		
	/// <summary>
	/// −1 means no fire object has been built yet; Init then loads type 0.
	/// </summary>
	protected int m_FireIndex = -1;
	protected float m_FireTime;
	
	protected float m_MaxFireTime = 30;

	protected bool m_FireEnabled;
	protected bool m_Pushed;

	protected override void Init()
	{
		base.Init();
		if (m_FireIndex == -1)
			SetFireIndex(0, true, float.MaxValue);
	}

	public void SetFireIndex(int index, bool setNotAdd, float amount = 0f)
	{
		// Changing type zeroes the time and replaces the fire object under the folder.
		if (index != m_FireIndex)
		{
			m_FireIndex = index;
			SetFireTime(0);
			foreach (Transform tr in GameObjectHelper.GetChildTransforms(m_FireFolder))
				Object.DestroyImmediate(tr.gameObject);

			GameObject source = DragonHouseManager.Instance.GetDragonFireSource(index);
			GameObject fire = (GameObject)Instantiate(source);
			fire.transform.parent = m_FireFolder;
			fire.transform.Identity();
			
			// Inverting the flag and then passing its negation makes EnableFire see a change and
			// reapply the previous state to the new objects. For example, if the fire was on, the
			// flag becomes false and EnableFire(true) starts the new fire.
			m_FireEnabled = !m_FireEnabled;
			EnableFire(!m_FireEnabled);
		}
		
		// With setNotAdd the amount replaces the time, otherwise it is added. For example, 20
		// seconds left plus 15 on a non-zero type is capped at 30.
		if (setNotAdd)
			SetFireTime(amount);
		else
			SetFireTime(m_FireTime + amount);
	}
	
	public void EnableFire(bool e)
	{
		if (m_FireEnabled != e)
		{
			if (e)
			{
				StaticRunChilds<ColorDragonFireBase>(m_FireFolder, s => 
				{
					s.StartFire();
				});

				GetParentObject().Run<CharacterEmotions>(c => 
				{
					c.PlayExpression(ExpressionType.Fire, true, false);
				});
			}
			else
			{
				StopAllCoroutines();
				
				StaticRunChilds<ColorDragonFireBase>(m_FireFolder, s => 
				{
					s.StopFire();
				});	

				GetParentObject().Run<CharacterEmotions>(c => 
				{
					c.PlayExpression(ExpressionType.Default, true, false);
				});
			}
			
			m_FireEnabled = e;
		}
	}
	
	public void Update()
	{
		// The fire's depth is mirrored when the object faces backwards, that is, with a y rotation
		// over 90 degrees.
		if (transform.rotation.eulerAngles.y > 90)
			m_FireFolder.localScale = new Vector3(1, 1, -1);
		else
			m_FireFolder.localScale = new Vector3(1, 1, 1);
		
		if (m_FireEnabled)
		{
			m_FireTime -= Time.deltaTime;
			if (m_FireTime <= 0)
			{
				EnableFire(false);
				GetParentObject().Run<CharacterEmotions>(e => {
					e.PlayExpressionDelayed(ExpressionType.Mad, 1, false, false);
				});

				SetFireIndex(0, true, float.MaxValue);
				
				// Only one relight can be pending, because earlier coroutines are stopped first.
				StopAllCoroutines();
				StartCoroutine(RestoreFireMethod(2));
			}
			
			SetFireTime(m_FireTime);
			
			// GetProc is 0 for type 0, so the hint is also started on every frame that type 0
			// burns.
			if (GetProc() < 0.4f)
			{
				GetParentObject().Run<ColorDragonHint>(c => c.StartHint());
			}
		}
	}

	public void SetPushed(bool p)
	{
		m_Pushed = p;
	}
	
	protected IEnumerator RestoreFireMethod(float time)
	{
		yield return new WaitForSeconds(time);
		
		if (m_Pushed)
			EnableFire(true);
	}
	
	public override StateMicroSaveData GetState()
	{
		return new ColorDragonFireMicroSaveData {
			Index = m_FireIndex,
			Time = m_FireTime
		};
	}

	public override void ApplyState(StateMicroSaveData data)
	{
		ColorDragonFireMicroSaveData casted = (ColorDragonFireMicroSaveData)data;
		// restore fire process
		if (casted.Time < 1)
			SetFireIndex(0, true, float.MaxValue);
		else		
			SetFireIndex(casted.Index, true, casted.Time);
	}
	
	public float GetFireTime()
	{
		return m_FireTime;
	}
	
	public int GetFireIndex()
	{
		return m_FireIndex;
	}
	
	protected void SetFireTime(float t)
	{
		m_FireTime = t;
		if (m_FireIndex != 0)
		{
			m_FireTime = Mathf.Min(m_FireTime, m_MaxFireTime);
		}
		
		// proc
		GetParentObject().Run<ColorDragonHint>(c => 
		{
			c.SetProc(GetProc());
		});
	}
	
	public float GetProc()
	{
		// For other types this is the remaining fraction; for example, 12 of 30 seconds gives 0.4,
		// the hint threshold.
		if (m_FireIndex == 0)
			return 0;
		
		return m_FireTime / m_MaxFireTime;
	}
}
