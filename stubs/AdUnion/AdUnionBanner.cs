// Stand-in for the AdUnion SDK's Unity wrapper AdUnionBanner: loadBanner creates the Java banner on
// the UI thread (which loads it) or loads it again; the loaded view is docked at the bottom centre.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionBanner
    {
        private readonly string m_PositionId;
        private AndroidJavaObject m_Banner;

        public AdUnionBanner(string positionId)
        {
            m_PositionId = positionId;
        }

        public void loadBanner()
        {
            AdUnionContext context = AdUnionContext.GetInstance();
            context.RunOnUIThread(() =>
            {
                if (m_Banner == null)
                    m_Banner = new AndroidJavaObject("com.mob4399.adunion.AdUnionBanner", context.GetActivity(), m_PositionId,
                        new AdListenerProxy("com.mob4399.adunion.listener.OnAuBannerAdListener", 81));
                else
                    m_Banner.Call("loadAd");
            });
        }
    }
}
