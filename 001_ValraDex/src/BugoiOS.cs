/*
 * iOS side of the SDK bridge: the same calls as AlvitroAndroid except HideSplash, ShowExitDialog
 * and GetChannel, made through the native plugin's entry points (BugoiOSNative). The plugin answers
 * through a reply function, and the reply string is passed, unread, to the given callback; as on
 * Android, a reply for a destroyed MonoBehaviour is dropped.
 */
using UnityEngine;

namespace ValraDex
{
    public static class BugoiOS
    {
        public static void Init(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            BugoiOSNative._AlvitroInit(Reply(obj, callbackMethod));
        }

        public static void Login(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            BugoiOSNative._AlvitroLogin(Reply(obj, callbackMethod));
        }

        public static void Auth(int type, MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            BugoiOSNative._AlvitroAuth(type, Reply(obj, callbackMethod));
        }

        public static void Log(string json)
        {
            BugoiOSNative._AlvitroLog(json);
        }

        public static void Call(string args)
        {
            BugoiOSNative._AlvitroCall(args);
        }

        public static void Show()
        {
            BugoiOSNative._AlvitroShow();
        }

        public static void Rate()
        {
            BugoiOSNative._AlvitroRate();
        }

        public static void ParentalLock(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            BugoiOSNative._AlvitroParentalLock(Reply(obj, callbackMethod));
        }

        public static void ShowMarket(string data, MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            BugoiOSNative._AlvitroShowMarket(data, Reply(obj, callbackMethod));
        }

        public static void IAPAreaSet(string area)
        {
            BugoiOSNative._AlvitroIAPAreaSet(area);
        }

        private static BugoiOSNative.ReplyCallback Reply(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            return new BugoiOSNative.ReplyCallback(AlvitroAndroid.Guard(obj, callbackMethod));
        }
    }
}
