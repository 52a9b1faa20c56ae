// Stand-in for Unity's Android bridge: the host activity's Java methods. Each call is printed and kept in
// AndroidJavaObject.Calls; getTimeStamp answers the host's clock in milliseconds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static readonly List<string> Calls = new List<string>();
        readonly string m_Name;

        internal AndroidJavaObject(string name) { m_Name = name; }

        public void Call(string methodName, params object[] args)
        {
            string call = methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(call);
            Console.WriteLine("[" + m_Name + "] " + call);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            object answer = methodName == "getTimeStamp" ? DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString() : null;
            return answer is T t ? t : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        readonly string m_ClassName;

        public AndroidJavaClass(string className) : base(className) { m_ClassName = className; }

        public T GetStatic<T>(string fieldName) where T : AndroidJavaObject => (T)new AndroidJavaObject(m_ClassName + "." + fieldName);
    }
}
