// Stand-in for the AdUnion SDK's Unity wrapper AdUnionSplash: creating it loads a Java splash (open)
// ad into the root layout, which shows itself once loaded.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionSplash
    {
        private readonly AndroidJavaObject m_Ad;

        public AdUnionSplash(string positionId)
        {
            AdUnionContext context = AdUnionContext.GetInstance();
            m_Ad = new AndroidJavaObject("com.mob4399.adunion.AdUnionSplash", context.GetActivity(), context.GetRootLayout(), positionId,
                new AdListenerProxy("com.mob4399.adunion.listener.OnAuSplashAdListener"));
        }
    }
}
