// Stand-in for Unity's Android bridge: calls into Java are written to the log, proxies handed over
// are kept (Engine.LastProxyWith), and a proxy's Invoke calls the C# method of that name, as the phone would.
using System;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
            Engine.KeepProxies(args);
        }

        public void Call(string methodName, params object[] args)
        {
            Engine.KeepProxies(args);
            string[] shown = Array.ConvertAll(args ?? new object[0], a =>
                a is string s ? "\"" + s + "\"" : a is AndroidJavaProxy p ? p.javaInterfaceName : a?.ToString() ?? "null");
            Debug.Log("[java] " + m_className + "." + methodName + "(" + string.Join(", ", shown) + ")");
        }

        // Lets go of the Java object; proxies it handed over stay with the phone.
        public void Dispose()
        {
        }
    }

    public class AndroidJavaProxy
    {
        public AndroidJavaProxy(string javaInterface)
        {
            javaInterfaceName = javaInterface;
        }

        public string javaInterfaceName { get; }

        internal MethodInfo FindMethod(string methodName)
        {
            return GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        // Calls the C# method of that name; string arguments are converted to its parameter types.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo m = FindMethod(methodName);
            ParameterInfo[] ps = m?.GetParameters();
            args = args ?? new object[0];
            if (m == null || ps.Length != args.Length)
            {
                Debug.LogError("[java] " + javaInterfaceName + " has no method " + methodName + " taking " + args.Length + " arguments");
                return null;
            }
            var values = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                Type t = ps[i].ParameterType;
                values[i] = args[i] is string s && t != typeof(string) ? Convert.ChangeType(s, t, CultureInfo.InvariantCulture) : args[i];
            }
            Engine.Invoke(this, m, values);
            return null;
        }
    }
}
