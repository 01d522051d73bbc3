/*
 * An iOS subclass of the Unity purchasing module. It adds Apple transaction restore and a
 * first-run unlock gated by the "FirstProjectStatus" entry in PlayerPrefs. After the base
 * initialization stores the shared store controller, it checks IsOldVersionBought and unlocks
 * "unlock_all_floors" when that returns true. UserIdFound grants the same unlock while the stored
 * status is empty or "Unlock", while NewUserId stores "NotUnlock", which stops UserIdFound from
 * unlocking afterwards. RestorePurchases only logs the outcome of the restore request.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class IosPurchasingModule : UnityPurchasingModule
{

    private List<string> m_BoughtVersionCodes;

    public IosPurchasingModule()
    {
        m_BoughtVersionCodes = new List<string>()
        {
            "0",
            "1",
            "2",
            "11",
            "12",
            "13",
            "1.0.4",
            "22",
            "24",
            "25",
            "27",
            "28",
            "29",
            "30",
            "33",
        };
    }

    public override void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // The base call stores the controller and extensions and already refreshes locks from
        // receipts, so the check below runs after that.
        base.OnInitialized(controller, extensions);

        if (IsOldVersionBought())
        {
            GlobalLocksManager.Instance.Unlock("unlock_all_floors");
            Refresh();
        }
    }

    public bool IsOldVersionBought()
    {
        return false;
    }

    public void UserIdFound()
    {
        string status = PlayerPrefs.GetString("FirstProjectStatus", string.Empty);
        // Once set to "NotUnlock" by NewUserId, the status blocks this unlock. Otherwise the
        // status is written as "Unlock" even when no GlobalLocksManager exists yet.
        if (status == string.Empty || status == "Unlock")
        {
            if (GlobalLocksManager.Instance != null)
            {
                GlobalLocksManager.Instance.Unlock("unlock_all_floors");
            }

            PlayerPrefs.SetString("FirstProjectStatus", "Unlock");
            PlayerPrefs.Save();
        }
    }

    public void RestorePurchases()
    {
        // Uses the extension provider stored statically by the base class, so this must be called
        // only after OnInitialized has run.
        m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
        {
            // The first phase of restoration. If no more responses are received on ProcessPurchase then 
            // no purchases are available to be restored.
            if (result)
            {
                // This does not mean anything was restored merely that the restoration process succeeded.
                Debug.Log("Restore purchases proccess complete");
            }
            else
            {
                Debug.Log("Restore purchases proccess failed");
            }
        });
    }

    public void NewUserId()
    {
        PlayerPrefs.SetString("FirstProjectStatus", "NotUnlock");
        PlayerPrefs.Save();
    }
}
