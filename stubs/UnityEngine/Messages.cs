// Part of the stand-in for the Unity engine: calls script methods by name (Unity messages), as Unity does by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_Cache = new Dictionary<(Type, string, bool), MethodInfo>();

        public static MethodInfo Find(Type type, string name, bool hasArg)
        {
            var key = (type, name, hasArg);
            MethodInfo found;
            if (s_Cache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo m in t.GetMethods(Flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if (best == null || (n == 1) == hasArg) best = m;
                }
                found = best;
            }
            s_Cache[key] = found;
            return found;
        }

        // Calls the method on the component; a method that returns IEnumerator is started as a coroutine unless asked for the enumerator.
        public static object Call(Component target, string name, object arg, bool returnEnumerator = false)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null) return null;
            object result = Invoke(target, m, arg);
            if (!returnEnumerator && result is IEnumerator e && target is MonoBehaviour mb) Coroutines.Start(mb, e, name);
            return result;
        }

        public static object Invoke(object target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        static object Convert(object arg, Type to)
        {
            if (arg == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(arg)) return arg;
            try { return to.IsEnum ? Enum.ToObject(to, arg) : System.Convert.ChangeType(arg, to); }
            catch (Exception) { return arg; }
        }

        public static bool Has(Type type, string name) { return Find(type, name, false) != null; }

        // Unity's SendMessage: every script on an active object that has the method.
        public static bool Send(GameObject go, string name, object arg)
        {
            if (go == null || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                if (Find(c.GetType(), name, arg != null) == null) continue;
                any = true;
                Call(c, name, arg);
            }
            // Unity's SendMessage logs an error by default when no script on the object has the
            // method. This method logs nothing and only returns false.
            return any;
        }
    }
}
