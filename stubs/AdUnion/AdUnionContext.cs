// Stand-in for the AdUnion SDK's Unity wrapper AdUnionContext: the Unity activity, a full-screen
// FrameLayout laid over it for ad views, and running code on the Android UI thread.
using UnityEngine;

namespace AdUnion
{
    public class AdUnionContext
    {
        private static AdUnionContext s_Instance;
        private AndroidJavaObject m_Activity;
        private AndroidJavaObject m_RootLayout;

        public static AdUnionContext GetInstance()
        {
            if (s_Instance == null)
                s_Instance = new AdUnionContext();
            return s_Instance;
        }

        public AndroidJavaObject GetActivity()
        {
            if (m_Activity == null)
            {
                using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    m_Activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return m_Activity;
        }

        public AndroidJavaObject GetRootLayout()
        {
            if (m_RootLayout == null)
            {
                m_RootLayout = new AndroidJavaObject("android.widget.FrameLayout", GetActivity());
                GetActivity().Call("addContentView", m_RootLayout, new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", -1, -1));
            }
            return m_RootLayout;
        }

        public void RunOnUIThread(AndroidJavaRunnable runnable)
        {
            GetActivity().Call("runOnUiThread", runnable);
        }
    }
}
