// Stand-in for the AdUnion SDK's Unity wrapper AdUnionFullScreenVideo: creating it loads a Java
// full-screen video ad for the placement; show() shows it.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionFullScreenVideo
    {
        private readonly AndroidJavaObject m_Ad;

        public AdUnionFullScreenVideo(string positionId)
        {
            m_Ad = new AndroidJavaObject("com.mob4399.adunion.AdUnionFullScreenVideo", AdUnionContext.GetInstance().GetActivity(), positionId,
                new AdListenerProxy("com.mob4399.adunion.listener.OnAuFullScreenVideoAdListener"));
        }

        public void show()
        {
            m_Ad.Call("show");
        }
    }
}
