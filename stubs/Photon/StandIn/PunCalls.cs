// Part of the Photon stand-in: delivers PUN callbacks, RPCs and OnPhotonSerializeView to MonoBehaviours by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace PhotonStandIn
{
    internal static class PunCalls
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // A PUN callback: sent by name to every MonoBehaviour of the active objects, as PUN's SendMonoMessage does
        // (a parameterless method of that name is called too).
        public static void Broadcast(string methodName, params object[] args)
        {
            foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour != null)
                {
                    Messages.Call(behaviour, methodName, args);
                }
            }
        }

        // Runs the [PunRPC] method of that name on each MonoBehaviour of the view's GameObject whose parameters take
        // the arguments, with the PhotonMessageInfo appended when the method declares it last.
        public static void ExecuteRpc(PhotonView view, string methodName, object[] args, PhotonMessageInfo info)
        {
            args = args ?? new object[0];
            bool found = false;
            foreach (MonoBehaviour behaviour in view.GetComponents<MonoBehaviour>())
            {
                if (behaviour == null)
                {
                    continue;
                }
                MethodInfo method = FindRpc(behaviour.GetType(), methodName, args, out bool wantsInfo);
                if (method == null)
                {
                    continue;
                }
                found = true;
                object[] actual = args;
                if (wantsInfo)
                {
                    actual = new object[args.Length + 1];
                    Array.Copy(args, actual, args.Length);
                    actual[args.Length] = info;
                }
                object result = Invoke(behaviour, method, actual);
                IEnumerator routine = result as IEnumerator;
                if (routine != null)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            if (!found)
            {
                Debug.LogError("PhotonView with ID " + view.viewID + " has no method \"" + methodName
                    + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + Describe(args));
            }
        }

        private static MethodInfo FindRpc(Type type, string methodName, object[] args, out bool wantsInfo)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true))
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (Fits(ps, ps.Length, args))
                    {
                        wantsInfo = false;
                        return m;
                    }
                    if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo) && Fits(ps, args.Length, args))
                    {
                        wantsInfo = true;
                        return m;
                    }
                }
            }
            wantsInfo = false;
            return null;
        }

        private static bool Fits(ParameterInfo[] ps, int count, object[] args)
        {
            if (count != args.Length)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                Type p = ps[i].ParameterType;
                if (args[i] == null)
                {
                    if (p.IsValueType && Nullable.GetUnderlyingType(p) == null)
                    {
                        return false;
                    }
                }
                else if (!p.IsInstanceOfType(args[i]))
                {
                    return false;
                }
            }
            return true;
        }

        // OnPhotonSerializeView(PhotonStream, PhotonMessageInfo) on the view's observed components, in order; with
        // none listed, on every component of its GameObject that has the method.
        public static void Serialize(PhotonView view, PhotonStream stream, PhotonMessageInfo info)
        {
            foreach (Component component in Observed(view))
            {
                // An observed Transform, Rigidbody or Rigidbody2D has no such method and is passed
                // over here, unlike PUN, which writes the state of those itself.
                MethodInfo method = FindSerialize(component.GetType());
                if (method != null)
                {
                    Invoke(component, method, new object[] { stream, info });
                }
            }
        }

        private static List<Component> Observed(PhotonView view)
        {
            List<Component> list = new List<Component>();
            if (view.ObservedComponents != null)
            {
                foreach (Component c in view.ObservedComponents)
                {
                    if (c != null)
                    {
                        list.Add(c);
                    }
                }
            }
            if (list.Count == 0)
            {
                foreach (Component c in view.GetComponents<Component>())
                {
                    if (c != null && FindSerialize(c.GetType()) != null)
                    {
                        list.Add(c);
                    }
                }
            }
            return list;
        }

        private static MethodInfo FindSerialize(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (m.Name != "OnPhotonSerializeView")
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 2 && ps[0].ParameterType == typeof(PhotonStream) && ps[1].ParameterType == typeof(PhotonMessageInfo))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        private static object Invoke(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                return null;
            }
        }

        public static string Describe(object[] args)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(args[i] == null ? "null" : args[i].GetType().Name);
            }
            return sb.ToString();
        }
    }
}
