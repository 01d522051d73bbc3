/*
 * Connects Unity IAP to the game's lock system. Start registers every key in m_AllPossibleKeys as
 * a non-consumable product. A failed initialization is retried every 5 seconds. Once initialized,
 * Refresh unlocks each key that has a receipt. The store controller and extension provider are
 * static, so all instances share them. Buy keeps a single pending result callback, and
 * ProcessPurchase, OnPurchaseFailed or RefreshDelayed clears it. A focus or pause change schedules
 * a check 30 seconds later that releases a purchase still pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityPurchasingModule : MonoBehaviour, IStoreListener
{
	[SerializeField]
	protected string[] m_AllPossibleKeys;

	protected float m_Time;

	protected static IStoreController m_StoreController;
	protected static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// A single slot: a second Buy before the first finishes replaces the earlier callback.
	/// </summary>
	private UnlockResultDelegate m_PurchaseResult;

	private Coroutine m_FocusCoroutine;
	private Coroutine m_PauseCoroutine;

	// Virtual purchasing functionalities
	public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		Refresh();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		StartCoroutine(MethodInitializeAgain());
	}

	protected IEnumerator MethodInitializeAgain()
	{
		yield return new WaitForSeconds(5);
		// Rebuilds the whole configuration, and another failure schedules another 5-second wait.
		InitializePurchasing();

	}

	public void InitializePurchasing()
	{
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach (string sku in m_AllPossibleKeys)
		{
			builder.AddProduct(sku, ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	private void Start()
	{
		InitializePurchasing();
	}

	public bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public string GetPrice(string id)
	{
		if (IsInitialized())
		{
			Product product  = m_StoreController.products.WithID(id);

			if (product != null && product.availableToPurchase)
			{
				string latestPrice = product.metadata.localizedPriceString;
				string currency = m_StoreController.products.WithID(id).metadata.isoCurrencyCode;
				// The localized price string plus the ISO code. For example, "$0.99" and "USD"
				// give "$0.99 USD".
				return latestPrice + " " + currency;
			}
		}
		return string.Empty;
	}

	public void Buy(string id, UnlockResultDelegate d)
	{
		m_PurchaseResult = d;

		if (!IsInitialized())
		{
			if (m_PurchaseResult != null)
			{
				// The callback is cleared after each call, so a result is delivered only once.
				m_PurchaseResult(LockEffectType.UnlockUnsucc);
				m_PurchaseResult = null;
			}
			return;
		}

		Product product = m_StoreController.products.WithID(id);
		if (product != null && product.availableToPurchase)
		{
			Debug.Log("Purchasing product asychronously : " + id);

			// The result arrives later through ProcessPurchase or OnPurchaseFailed.
			m_StoreController.InitiatePurchase(product);
		}
		else
		{
			if (m_PurchaseResult != null)
			{
				m_PurchaseResult(LockEffectType.UnlockUnsucc);
				m_PurchaseResult = null;
			}

			Debug.Log("Buy: FAIL. Not purchasing product, either is not found or is not available for purchase " + id);
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Reports success to the pending callback for whichever product this event carries.
		// Returning Complete tells the store the purchase is finished.
		if (m_PurchaseResult != null)
		{
			m_PurchaseResult(LockEffectType.UnlockSucc);
			m_PurchaseResult = null;
		}

		Refresh();
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		if (m_PurchaseResult != null)
		{
			m_PurchaseResult(LockEffectType.UnlockUnsucc);
			m_PurchaseResult = null;
		}

		Refresh();
	}

	public void Refresh()
	{
		if (IsInitialized())
		{
			foreach (string key in m_AllPossibleKeys)
			{
				// Each key is looked up by ID, so every key must be a product known to the
				// controller.
				if (m_StoreController.products.WithID(key).hasReceipt)
				{
					GlobalLocksManager.Instance.Unlock(key);
				}
			}
			GlobalLocksManager.Instance.Refresh();
		}
	}

	public void OnApplicationFocus(bool value)
	{
		if (m_FocusCoroutine != null)
		{
			StopCoroutine(m_FocusCoroutine);
			m_FocusCoroutine = null;
		}
		// Restarting the coroutine means only the last focus or pause change within 30 seconds
		// leads to a check.
		m_FocusCoroutine = StartCoroutine(RefreshDelayed());
	}

	public void OnApplicationPause(bool value)
	{
		if (m_PauseCoroutine != null)
		{
			StopCoroutine(m_PauseCoroutine);
			m_PauseCoroutine = null;
		}
		m_PauseCoroutine = StartCoroutine(RefreshDelayed());
	}

	private IEnumerator RefreshDelayed()
	{
		yield return new WaitForSeconds(30.0f);

		// If a purchase is still pending after the wait, the busy state is released and the
		// callback is dropped without being called.
		if (GlobalLocksManager.Instance.GetBusy() && m_PurchaseResult != null)
		{
			GlobalDestinationManager.Instance.SetEventSystem(false);
			GlobalLocksManager.Instance.SetBusy(false);
			GlobalLocksManager.Instance.Refresh();

			m_PurchaseResult = null;
			Refresh();
		}
	}
}
