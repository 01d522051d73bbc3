/*
 * Sends the purchase-all button's click event to SDK analytics: purchase_type is "0" for a user of
 * type 1 and "1" for type 2, log_type is "purchase". Like the game's other event logs it writes a
 * coloured console line and passes the object to Alvitro.Log.
 */
using UnityEngine;

namespace ValraDex
{
    public static class AlvitroPurchaseLog
    {
        public class alvitroPurchaseAllLog
        {
            public string purchase_type;
            public string log_type;

            public alvitroPurchaseAllLog(string pPurchase_type)
            {
                purchase_type = pPurchase_type;
                log_type = "purchase";
            }

            public override string ToString()
            {
                return "purchase_type:" + purchase_type;
            }
        }

        public static void Log(string purchaseType)
        {
            var o = new alvitroPurchaseAllLog(purchaseType);
            Debug.Log("<color=darkblue> alvitroPurchaseLog :" + o.ToString() + "</color>");
            Alvitro.Log(o);
        }
    }
}
