// Stand-in for the listener proxies inside the AdUnion SDK's Unity wrapper classes: logs every
// callback; an ad that brings a view (banner, native) has it added to the root layout with the
// given gravity once loaded, and removed when the ad is closed.
using UnityEngine;

namespace AdUnion
{
    internal sealed class AdListenerProxy : AndroidJavaProxy
    {
        private readonly int m_Gravity;
        private AndroidJavaObject m_View;

        public AdListenerProxy(string listenerInterface, int gravity = 17) : base(listenerInterface)
        {
            m_Gravity = gravity;
        }

        public override AndroidJavaObject Invoke(string methodName, object[] args)
        {
            LogUtils.print(methodName + (args != null && args.Length > 0 ? " " + args[0] : ""));
            AdUnionContext context = AdUnionContext.GetInstance();
            AndroidJavaObject view = args != null && args.Length > 0 ? args[0] as AndroidJavaObject : null;
            if (methodName.EndsWith("Loaded") && view != null)
            {
                m_View = view;
                context.RunOnUIThread(() => context.GetRootLayout().Call("addView", view,
                    new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", -2, -2, m_Gravity)));
            }
            else if (methodName.EndsWith("Closed") && m_View != null)
            {
                AndroidJavaObject shown = m_View;
                context.RunOnUIThread(() => context.GetRootLayout().Call("removeView", shown));
            }
            return null;
        }
    }
}
