// Stand-in for the AdUnion SDK's Unity wrapper AdUnionNative: creating it loads a Java native ad of
// screen size for the placement; the loaded view is docked at the centre.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionNative
    {
        private readonly AndroidJavaObject m_Ad;

        public AdUnionNative(string positionId)
        {
            AndroidJavaObject size = new AndroidJavaObject("com.mob4399.adunion.model.NativeAdSize", Screen.width.ToString(), Screen.height.ToString());
            m_Ad = new AndroidJavaObject("com.mob4399.adunion.AdUnionNative", AdUnionContext.GetInstance().GetActivity(), positionId, size,
                new AdListenerProxy("com.mob4399.adunion.listener.AuNativeAdListener"));
        }
    }
}
