// Part of the Unity engine stand-in: finds message methods by name (any access level, on any class) and calls them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    internal static class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        // The most derived method of that name taking argCount parameters, else the parameterless one; null if none.
        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            (Type, string, int) key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            MethodInfo parameterless = null;
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    int count = m.GetParameters().Length;
                    if (count == argCount && found == null)
                    {
                        found = m;
                    }
                    else if (count == 0 && parameterless == null)
                    {
                        parameterless = m;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            MethodInfo result = found ?? parameterless;
            cache[key] = result;
            return result;
        }

        internal static bool Has(Type type, string name, int argCount)
        {
            return Find(type, name, argCount) != null;
        }

        internal static bool Call(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
            {
                return false;
            }
            Invoke(target, m, args);
            return true;
        }

        internal static object CallWithResult(Object target, string name, params object[] args)
        {
            MethodInfo m = Find(target.GetType(), name, args.Length);
            if (m == null)
            {
                return null;
            }
            return Invoke(target, m, args);
        }

        private static object Invoke(Object target, MethodInfo m, object[] args)
        {
            object[] actual = m.GetParameters().Length == 0 ? null : Adapt(m, args);
            try
            {
                return m.Invoke(target, actual);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                return null;
            }
        }

        private static object[] Adapt(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] actual = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                object a = i < args.Length ? args[i] : null;
                if (a != null && !ps[i].ParameterType.IsInstanceOfType(a))
                {
                    try
                    {
                        a = Convert.ChangeType(a, ps[i].ParameterType);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (a == null && ps[i].ParameterType.IsValueType)
                {
                    a = Activator.CreateInstance(ps[i].ParameterType);
                }
                actual[i] = a;
            }
            return actual;
        }

        // SendMessage: every component of an active object that has the method, enabled or not.
        internal static bool SendToGameObject(GameObject go, string name, object value)
        {
            if (go.standInDestroyed || !go.activeInHierarchy)
            {
                return false;
            }
            bool received = false;
            object[] args = value == null ? new object[0] : new object[] { value };
            foreach (Component c in go.standInComponents.ToArray())
            {
                if (c.standInDestroyed)
                {
                    continue;
                }
                MethodInfo m = Find(c.GetType(), name, args.Length);
                if (m == null && args.Length == 0)
                {
                    m = Find(c.GetType(), name, 1);
                }
                if (m == null)
                {
                    continue;
                }
                received = true;
                Invoke(c, m, args);
            }
            return received;
        }
    }
}
