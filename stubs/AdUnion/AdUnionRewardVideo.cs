// Stand-in for the AdUnion SDK's Unity wrapper AdUnionRewardVideo: creating it loads a Java
// rewarded video for the placement; show() shows it (the stand-in SDK never has one to show).
using UnityEngine;

namespace AdUnion
{
    public class AdUnionRewardVideo
    {
        private readonly AndroidJavaObject m_Ad;

        public AdUnionRewardVideo(string positionId)
        {
            m_Ad = new AndroidJavaObject("com.mob4399.adunion.AdUnionRewardVideo", AdUnionContext.GetInstance().GetActivity(), positionId,
                new AdListenerProxy("com.mob4399.adunion.listener.OnAuRewardVideoAdListener"));
        }

        public void show()
        {
            m_Ad.Call("show");
        }
    }
}
