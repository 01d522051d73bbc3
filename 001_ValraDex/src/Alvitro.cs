/*
 * Routes each game request to a native bridge picked by Application.platform at call time, so one
 * call site serves both Android and iOS players. Every method tests Android first and returns at
 * once, then tests iPhonePlayer, and otherwise only writes a debug line. In the editor or a
 * desktop player nothing reaches native code and no callback fires. Methods that take a callback
 * pass the MonoBehaviour and delegate on unchanged. Log turns its argument into JSON first.
 * HideSplash, CallShowExitDialog and GetChannel act only on Android.
 */
using UnityEngine;

namespace ValraDex
{
    public class Alvitro
    {
        /// <summary>
        /// Shape of every native reply: one string, which the methods here pass on without reading
        /// it.
        /// </summary>
        public delegate void Callback(string s);

        /// <summary>
        /// Register callback
        /// </summary>
        public static void Init(MonoBehaviour obj, Callback callbackMethod)
        {
            // Android is tested first and returns early, so the iOS branch and the fallback log
            // run only on other platforms.
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Init(obj, callbackMethod);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Init(obj, callbackMethod);
            }
            else
            {
                // Editor and desktop runs end here: callbackMethod is never invoked, so a caller
                // waiting for it gets no reply.
                Debug.Log("Unsupported platform!");
            }
        }
        
        /// <summary>
        /// login
        /// </summary>
        public static void Login(MonoBehaviour obj, Callback callbackMethod)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Login(obj, callbackMethod);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Login(obj, callbackMethod);
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

          
        /// <summary>
        /// Auth
        /// </summary>
        public static void Auth(int type, MonoBehaviour obj, Callback callbackMethod)
        {
            // type is forwarded as given; its values are not checked here.
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Auth(type, obj, callbackMethod);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Auth(type, obj, callbackMethod);
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

        /// <summary>
        /// Log
        /// </summary>
        public static void Log(object data)
        {
            // Serialised once, before the platform test, so the console line and the native call
            // carry the same JSON; a null argument becomes "[]".
            string json = ToJson(data);
            Debug.Log("call alvitro.log: " + json);
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Log(json);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Log(json);
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

        /// <summary>
        /// Show Adapter
        /// </summary>
        public static void CallShowAdapter(string showArgs)
        {
            // showArgs goes to the bridge's generic Call entry as a raw string, with no
            // serialisation.
            Debug.Log("call " + showArgs);
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Call(showArgs);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Call(showArgs);
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

        /// <summary>
        /// hide splash
        /// </summary>
        public static void HideSplash()
        {
            // Android only: on iOS and elsewhere this does nothing and writes no "Unsupported"
            // line.
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.HideSplash();
            }
        }

        /// <summary>
        /// call exit dialog
        /// </summary>
        public static void CallShowExitDialog()
        {
            // Android only as well, and silent on every other platform.
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.ShowExitDialog();
            }
        }
        
        /// <summary>
        /// Call UI Show
        /// </summary>
        public static void Show()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Show();
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Show();
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

        /// <summary>
        /// Rate
        /// </summary>
        public static void Rate()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.Rate();
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.Rate();
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }
        
        /// <summary>
        /// open parentalLock
        /// </summary>
        public static void ParentalLock(MonoBehaviour obj, Callback callbackMethod)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.ParentalLock(obj, callbackMethod);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.ParentalLock(obj, callbackMethod);
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

        /// <summary>
        /// Null gives "[]" instead of a JsonUtility call; otherwise only the public and
        /// [SerializeField] fields of the object are written.
        /// </summary>
        public static string ToJson(object jsonObject)
        {
            if (jsonObject == null)
            {
                return "[]";
            }
            return JsonUtility.ToJson(jsonObject);
        }

        /// <summary>
        /// data is handed over as a string without being parsed here.
        /// </summary>
        public static void ShowMarket(string data, MonoBehaviour obj, Callback callbackMethod)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.ShowMarket(data, obj, callbackMethod);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.ShowMarket(data, obj, callbackMethod);
            }
            else
            {
                Debug.Log("Unsupported platform!");
            }
        }

        /// <summary>
        /// Same routing as the others, but the fallback message names this method so it can be
        /// found in the log.
        /// </summary>
        public static void IAPAreaSet(string area)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.IAPAreaSet(area);
                return;
            }
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                BugoiOS.IAPAreaSet(area);
            }
            else
            {
                Debug.Log("alvitro IAPAreaSet Unsupported platform!");
            }
        }

        /// <summary>
        /// There is no iOS branch: on iPhone this logs the fallback line and callbackMethod is
        /// never invoked.
        /// </summary>
        public static void GetChannel(MonoBehaviour obj, Callback callbackMethod)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                AlvitroAndroid.GetChannel(obj, callbackMethod);
                return;
            }
            
            // Reached on every platform that is not Android, iOS included.
            Debug.Log("alvitro GetChannel Unsupported platform!");
        }
    }
}
