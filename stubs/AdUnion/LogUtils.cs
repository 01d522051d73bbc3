// Stand-in for the AdUnion SDK's Unity wrapper LogUtils: writes a line to the console.
using UnityEngine;

namespace AdUnion
{
    public class LogUtils
    {
        public static void print(string msg)
        {
            Debug.Log("AdUnion: " + msg);
        }
    }
}
