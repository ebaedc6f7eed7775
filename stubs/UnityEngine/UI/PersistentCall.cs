// Stand-in for a UnityEngine.Events persistent (inspector-wired) listener (Unity engine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// One listener wired in a view, as the inspector does in Unity: the method named m_MethodName on
    /// m_Target (a component, or a GameObject whose first component with that method is used, else the
    /// GameObject's own method, such as SetActive). A
    /// method with one parameter gets the event's own argument when its type fits and no fixed
    /// argument applies, else the fixed argument of its type (object or bool).
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object m_Target;
        public string m_MethodName;
        public Object m_ObjectArgument;
        public bool m_BoolArgument;

        internal void Invoke(object[] eventArgs)
        {
            if (m_Target == null || string.IsNullOrEmpty(m_MethodName))
            {
                return;
            }

            // The method is looked up by name at each call, across every component and then the
            // GameObject itself; Unity stores a listener mode and binds once to the one target
            // object.
            Object[] candidates;
            if (m_Target is GameObject go)
            {
                candidates = new List<Object>(go.GetComponents<Component>()) { go }.ToArray();
            }
            else if (m_Target is Component component)
            {
                candidates = new Object[] { component };
            }
            else
            {
                candidates = new Object[0];
            }

            foreach (Object candidate in candidates)
            {
                if (candidate == null)
                {
                    continue;
                }

                MethodInfo method = FindMethod(candidate.GetType(), eventArgs);
                if (method != null)
                {
                    method.Invoke(candidate, Arguments(method, eventArgs));
                    return;
                }
            }

            // In Unity, a listener whose method cannot be found is skipped when the calls are
            // rebuilt, and nothing is thrown on invoke.
            throw new MissingMethodException("No method " + m_MethodName + " on the target " + m_Target.name + " of a persistent listener.");
        }

        private MethodInfo FindMethod(Type type, object[] eventArgs)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo best = null;
                foreach (MethodInfo method in t.GetMethods(flags))
                {
                    if (method.Name != m_MethodName)
                    {
                        continue;
                    }

                    ParameterInfo[] parameters = method.GetParameters();
                    if (parameters.Length == eventArgs.Length && Fits(parameters, eventArgs))
                    {
                        return method;
                    }

                    if (parameters.Length <= 1 && best == null)
                    {
                        best = method;
                    }
                }

                if (best != null)
                {
                    return best;
                }
            }

            return null;
        }

        private static bool Fits(ParameterInfo[] parameters, object[] eventArgs)
        {
            for (int i = 0; i < parameters.Length; i++)
            {
                if (eventArgs[i] != null && !parameters[i].ParameterType.IsInstanceOfType(eventArgs[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private object[] Arguments(MethodInfo method, object[] eventArgs)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0)
            {
                return null;
            }

            if (parameters.Length == eventArgs.Length && Fits(parameters, eventArgs) && !HasFixedArgument(parameters))
            {
                return eventArgs;
            }

            Type type = parameters[0].ParameterType;
            if (typeof(Object).IsAssignableFrom(type) || type == typeof(object))
            {
                return new object[] { Convert(m_ObjectArgument, type) };
            }

            if (type == typeof(bool))
            {
                return new object[] { m_BoolArgument };
            }

            // Only object and bool fixed arguments are kept here, so other parameter types get the
            // event's argument or null; Unity's fixed arguments also cover int, float and string.
            return new object[] { eventArgs.Length == 1 ? eventArgs[0] : null };
        }

        private bool HasFixedArgument(ParameterInfo[] parameters)
        {
            if (parameters.Length != 1)
            {
                return false;
            }

            return typeof(Object).IsAssignableFrom(parameters[0].ParameterType) && m_ObjectArgument != null;
        }

        private static object Convert(Object value, Type type)
        {
            if (value == null)
            {
                return null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (value is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }

            if (value is Component component && type == typeof(GameObject))
            {
                return component.gameObject;
            }

            if (value is Component other && typeof(Component).IsAssignableFrom(type))
            {
                return other.GetComponent(type);
            }

            return null;
        }
    }
}
