/*
 * Starts the AdUnion SDK once with the inspector-set app ID and publishes the result through
 * InitADSDKFlag, whose setter notifies InitADSDKFlagCallBack. The flag changes only when the Java
 * listener reports success or failure.
 */
using UnityEngine;
using AdUnion;
using System;

namespace JalreTro
{
    public class JalreTroInit : MonoBehaviour
    {
        private AdUnionContext adContext;

        private static bool _initADSDKFlag = false;

        public static Action<bool> InitADSDKFlagCallBack;

        public static bool InitADSDKFlag {
            get {
                return _initADSDKFlag;
            }
            // Notifies on every assignment, including a repeated false after another failure.
            set {
                _initADSDKFlag = value;
                if(InitADSDKFlagCallBack != null) {
                    InitADSDKFlagCallBack(value);
                }
            }
        }

        [SerializeField]
        private string appID = "YOUR_APP_ID";

        public void initSDK()
        {
            // After a success, further calls do nothing; after a failure, the flag is still false,
            // so calling again retries.
            if (InitADSDKFlag == true)
            {
                return;
            }

            //请按照游戏的 appID 进行更改

            adContext = AdUnionContext.GetInstance();
            AndroidJavaClass c1 = new AndroidJavaClass("com.mob4399.adunion.AdUnionSDK");
            c1.CallStatic("init",
            adContext.GetActivity(),//上下文，请按照项目实际情况处理
            appID, //请按照游戏的 appID 进行更改
            new OnAuInitListenerProxy());
        }

        public class OnAuInitListenerProxy : AndroidJavaProxy
        {
            public OnAuInitListenerProxy() : base("com.mob4399.adunion.listener.OnAuInitListener") { }

            public void onSucceed()
            {
                LogUtils.print("初始化成功");
                InitADSDKFlag = true;
            }

            public void onFailed(string msg)
            {
                InitADSDKFlag = false;
                LogUtils.print("初始化失败，" + msg);
            }
        }

        /// <summary>
        /// Keeps only letters and digits, so "ab-12_c" becomes "ab12c". Unicode letters count as
        /// letters, and a null s throws.
        /// </summary>
        public string ChannelInfoFilter(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in s.ToCharArray())
            {
                if (char.IsLetterOrDigit(c))
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
