/*
 * Scene singleton that creates the platform's purchaser object, using the iOS prefab on iPhone and
 * the Android prefab elsewhere, and routes buy, price and initialization queries to the
 * UnityPurchasingModule on it. Instance is registered in Awake and released in OnDestroy. When
 * services are off, no purchaser is created: Buy then reports UnlockUnsucc, GetPrice returns an
 * empty string and IsInitialized returns false.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchasingManager : AdvancedMonoBehaviour
{
	public static PurchasingManager Instance;

	[SerializeField]
	protected GameObject m_AndroidPurchaser;
	[SerializeField]
	protected GameObject m_IosPurchaser;

	protected GameObject m_Object;

	protected void Awake()
	{
		this.InstanceStart<PurchasingManager>(ref Instance);
	}

	protected void OnDestroy()
	{
		this.InstanceStop<PurchasingManager>(ref Instance);
	}

	public override void Start()
	{
		if (!App.Instance.Services)
		{
			return;
		}

		// The result is null-checked before it is parented.
		m_Object = Instantiate(Application.platform == RuntimePlatform.IPhonePlayer ? m_IosPurchaser : m_AndroidPurchaser);
		if (m_Object != null)
		{
			// So that PurchasingManager manages PurchasingServiceObjec destruction
			m_Object.transform.parent = transform;
		}
	}

	public UnityPurchasingModule GetModule()
	{
		// Unlike the methods below, this does not check m_Object, so it relies on Start having
		// created the purchaser.
		return m_Object.GetComponent<UnityPurchasingModule>();
	}

	public void Buy(string key, UnlockResultDelegate d)
	{
		UnityPurchasingModule unity = m_Object != null ? m_Object.GetComponent<UnityPurchasingModule>() : null;
		if (unity != null)
		{
			unity.Buy(key, d);
		}
		else
		{
			// With no module, the callback is invoked at once with a failure instead of never
			// returning.
			if (d != null)
			{
				d(LockEffectType.UnlockUnsucc);
			}
		}
	}

	public string GetPrice(string key)
	{
		UnityPurchasingModule unity = m_Object != null ? m_Object.GetComponent<UnityPurchasingModule>() : null;
		if (unity != null)
		{
			return unity.GetPrice(key);
		}
		return string.Empty;
	}

	public bool IsInitialized()
	{
		UnityPurchasingModule unity = m_Object != null ? m_Object.GetComponent<UnityPurchasingModule>() : null;
		return (unity != null) && unity.IsInitialized();
	}
}
