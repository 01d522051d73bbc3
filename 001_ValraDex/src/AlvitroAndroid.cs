/*
 * Android side of the SDK bridge. Each call goes to a static method of the native SDK's Java class;
 * calls that take a callback also hand over a Java listener proxy. The native side answers on its
 * own thread through the listener's onResult, and the reply string is passed, unread, to the given
 * callback. The MonoBehaviour is the receiver of the reply: once it has been destroyed the reply is
 * dropped, as a message sent to a missing object is; with no receiver the callback is called anyway.
 */
using UnityEngine;

namespace ValraDex
{
    public static class AlvitroAndroid
    {
        private const string SDK_CLASS = "com.valradex.alvitro.AlvitroSDK";
        private const string CALLBACK_INTERFACE = "com.valradex.alvitro.AlvitroCallback";

        private static AndroidJavaClass _sdk;

        private static AndroidJavaClass Sdk
        {
            get
            {
                if (_sdk == null)
                {
                    _sdk = new AndroidJavaClass(SDK_CLASS);
                }
                return _sdk;
            }
        }

        /// <summary>
        /// The Unity activity, which the SDK needs for its dialogs and pages.
        /// </summary>
        private static AndroidJavaObject Activity
        {
            get
            {
                using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    return player.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
        }

        public static void Init(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            Sdk.CallStatic("init", Activity, new AlvitroCallbackProxy(obj, callbackMethod));
        }

        public static void Login(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            Sdk.CallStatic("login", Activity, new AlvitroCallbackProxy(obj, callbackMethod));
        }

        public static void Auth(int type, MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            Sdk.CallStatic("auth", Activity, type, new AlvitroCallbackProxy(obj, callbackMethod));
        }

        public static void Log(string json)
        {
            Sdk.CallStatic("log", json);
        }

        public static void Call(string args)
        {
            Sdk.CallStatic("call", args);
        }

        public static void HideSplash()
        {
            Sdk.CallStatic("hideSplash", Activity);
        }

        public static void ShowExitDialog()
        {
            Sdk.CallStatic("showExitDialog", Activity);
        }

        public static void Show()
        {
            Sdk.CallStatic("show", Activity);
        }

        public static void Rate()
        {
            Sdk.CallStatic("rate", Activity);
        }

        public static void ParentalLock(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            Sdk.CallStatic("parentalLock", Activity, new AlvitroCallbackProxy(obj, callbackMethod));
        }

        public static void ShowMarket(string data, MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            Sdk.CallStatic("showMarket", Activity, data, new AlvitroCallbackProxy(obj, callbackMethod));
        }

        public static void IAPAreaSet(string area)
        {
            Sdk.CallStatic("iapAreaSet", area);
        }

        public static void GetChannel(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            Sdk.CallStatic("getChannel", Activity, new AlvitroCallbackProxy(obj, callbackMethod));
        }

        /// <summary>
        /// Wraps the callback so that a reply with no callback, or for a receiver destroyed since the
        /// call, is dropped. BugoiOS hands its replies through it too.
        /// </summary>
        internal static Alvitro.Callback Guard(MonoBehaviour obj, Alvitro.Callback callbackMethod)
        {
            bool hasReceiver = !ReferenceEquals(obj, null);
            return reply =>
            {
                // A destroyed receiver compares equal to null although the reference is kept.
                if (callbackMethod == null || (hasReceiver && obj == null))
                {
                    Debug.Log("alvitro reply dropped: " + reply);
                    return;
                }
                callbackMethod(reply);
            };
        }

        /// <summary>
        /// Java listener for one call's reply. Unity calls onResult by the interface's method name.
        /// </summary>
        private class AlvitroCallbackProxy : AndroidJavaProxy
        {
            private readonly Alvitro.Callback callback;

            public AlvitroCallbackProxy(MonoBehaviour obj, Alvitro.Callback callbackMethod) : base(CALLBACK_INTERFACE)
            {
                callback = Guard(obj, callbackMethod);
            }

            void onResult(string reply)
            {
                callback(reply);
            }
        }
    }
}
