// Stand-in for UnityEngine's AndroidJavaClass: a handle on a Java class, for its static methods and
// fields. An unknown class name throws, as a missing class does on a phone.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            m_ClassName = className;
            m_Java = JavaVM.Class(className);
        }
    }
}
