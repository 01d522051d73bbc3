// Stand-in for UnityEngine's AndroidJavaRunnable: a C# delegate handed to Java as a Runnable
// (e.g. to Activity.runOnUiThread).
namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();
}
