// Stand-in for Unity's Android Java bridge: AndroidJavaClass / AndroidJavaObject log each call and
// do nothing; a static asked for as an AndroidJavaObject is a new logging object, anything else
// comes back as its default value.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string javaName;

        internal AndroidJavaObject(string javaName, bool unused) { this.javaName = javaName; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android stand-in] " + javaName + "." + methodName + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ") ignored");
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("[Android stand-in] " + javaName + "." + fieldName + " read");
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(javaName + "." + fieldName, false);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false) { }
    }
}
