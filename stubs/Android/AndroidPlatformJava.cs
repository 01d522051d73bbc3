// Stand-ins for the Android platform classes the game reaches through JNI:
//   com.unity3d.player.UnityPlayer      static currentActivity
//   the activity                        runOnUiThread(Runnable) (run on the Java queue), addContentView(view, params)
//   android.os.Build$VERSION            static SDK_INT = 30
//   android.view.View                   a view (ads bring their own), remembers its parent
//   android.widget.FrameLayout          (context) addView(view[, params]), removeView, indexOfChild, getChildCount
//   android.widget.FrameLayout$LayoutParams  (width, height[, gravity])
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal class JavaView : JavaObject
    {
        public JavaLayout Parent;
        /// <summary>Called when the view is attached to a layout (the ad is on screen).</summary>
        public Action OnAttached;

        public JavaView(string className) : base(className) { }

        public void Detach()
        {
            if (Parent != null)
                Parent.Remove(this);
        }
    }

    internal sealed class JavaLayout : JavaView
    {
        private readonly List<JavaView> m_Children = new List<JavaView>();

        public JavaLayout() : base("android.widget.FrameLayout")
        {
            Methods["addView"] = a => { Add((JavaView)a[0]); return null; };
            Methods["removeView"] = a => { Remove(a[0] as JavaView); return null; };
            Methods["indexOfChild"] = a => m_Children.IndexOf(a[0] as JavaView);
            Methods["getChildCount"] = a => m_Children.Count;
        }

        public void Add(JavaView view)
        {
            // A view already in this layout stays where it is; one in another layout moves here.
            if (view.Parent == this)
                return;
            view.Detach();
            m_Children.Add(view);
            view.Parent = this;
            if (view.OnAttached != null)
                view.OnAttached();
        }

        public void Remove(JavaView view)
        {
            if (view != null && m_Children.Remove(view))
                view.Parent = null;
        }
    }

    internal static class AndroidPlatformJava
    {
        internal static void Register()
        {
            JavaLayout content = new JavaLayout();
            JavaObject activity = new JavaObject("com.unity3d.player.UnityPlayerActivity");
            activity.Methods["runOnUiThread"] = a =>
            {
                AndroidJavaRunnable r = (AndroidJavaRunnable)a[0];
                JavaThread.Post(() => r());
                return null;
            };
            activity.Methods["addContentView"] = a => { content.Add((JavaView)a[0]); return null; };

            JavaObject player = new JavaObject("com.unity3d.player.UnityPlayer");
            player.Fields["currentActivity"] = activity;
            JavaVM.Define(player.ClassName, player, null);

            JavaObject version = new JavaObject("android.os.Build$VERSION");
            version.Fields["SDK_INT"] = 30;
            JavaVM.Define(version.ClassName, version, null);

            JavaVM.Define("android.widget.FrameLayout", null, a => new JavaLayout());
            JavaVM.Define("android.widget.FrameLayout$LayoutParams", null, a =>
            {
                JavaObject p = new JavaObject("android.widget.FrameLayout$LayoutParams");
                p.Fields["width"] = a[0];
                p.Fields["height"] = a[1];
                p.Fields["gravity"] = a.Length > 2 ? a[2] : -1;
                return p;
            });
        }
    }
}
