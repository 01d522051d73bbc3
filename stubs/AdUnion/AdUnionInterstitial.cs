// Stand-in for the AdUnion SDK's Unity wrapper AdUnionInterstitial: creating it loads a Java
// interstitial for the placement; show() shows it.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionInterstitial
    {
        private readonly AndroidJavaObject m_Ad;

        public AdUnionInterstitial(string positionId)
        {
            m_Ad = new AndroidJavaObject("com.mob4399.adunion.AdUnionInterstitial", AdUnionContext.GetInstance().GetActivity(), positionId,
                new AdListenerProxy("com.mob4399.adunion.listener.OnAuInterstitialAdListener"));
        }

        public void show()
        {
            m_Ad.Call("show");
        }
    }
}
