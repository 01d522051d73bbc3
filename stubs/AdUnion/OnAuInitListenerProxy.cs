// Stand-in for the AdUnion SDK's Unity wrapper OnAuInitListenerProxy: the SDK init listener, which
// only logs the result.
using UnityEngine;

namespace AdUnion
{
    public class OnAuInitListenerProxy : AndroidJavaProxy
    {
        public OnAuInitListenerProxy() : base("com.mob4399.adunion.listener.OnAuInitListener") { }

        void onSucceed()
        {
            LogUtils.print("init succeeded");
        }

        void onFailed(string msg)
        {
            LogUtils.print("init failed, " + msg);
        }
    }
}
