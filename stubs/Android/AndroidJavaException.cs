// Stand-in for UnityEngine's AndroidJavaException: a Java exception (missing class, method or
// field) surfacing in C#.
using System;

namespace UnityEngine
{
    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
