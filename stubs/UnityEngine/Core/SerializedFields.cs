// Part of the Unity engine stand-in: Unity's serialized-field rules, used by Instantiate (deep copy) and the view loader (JSON values).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine.StandIn
{
    internal static class SerializedFields
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Recursion stops after 7 levels in this stub, while Unity's serializer goes on to a depth
        /// limit of 10.
        /// </summary>
        private const int MaxDepth = 7;

        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Dictionary<Type, bool> serializableCache = new Dictionary<Type, bool>();

        // --- rules -----------------------------------------------------------------------------------------------

        // Public or [SerializeField] instance fields of serializable types, not [NonSerialized], static, const or readonly;
        // base classes first.
        internal static List<FieldInfo> Of(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> cached))
            {
                return cached;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> list = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    bool marked = HasAttribute(f, "SerializeField") || HasAttribute(f, "SerializeReference");
                    if (!f.IsPublic && !marked)
                    {
                        continue;
                    }
                    if (f.Name.StartsWith("<", StringComparison.Ordinal) && !marked)
                    {
                        continue;
                    }
                    // A [SerializeReference] field must pass the same type test here, so one of an
                    // interface or abstract type is skipped, whereas Unity serializes such a field
                    // by reference.
                    if (!IsSerializableType(f.FieldType))
                    {
                        continue;
                    }
                    list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        private static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (CustomAttributeData a in m.CustomAttributes)
            {
                if (a.AttributeType.Name == name || a.AttributeType.Name == name + "Attribute")
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        internal static bool IsSerializableType(Type t)
        {
            if (serializableCache.TryGetValue(t, out bool known))
            {
                return known;
            }
            bool result = ComputeSerializable(t);
            serializableCache[t] = result;
            return result;
        }

        private static bool ComputeSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string))
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray || IsList(t))
            {
                if (t.IsArray && t.GetArrayRank() != 1)
                {
                    return false;
                }
                Type e = ElementType(t);
                return !e.IsArray && !IsList(e) && IsSerializableType(e);
            }
            // Fields of a closed generic [Serializable] class or struct are refused here, while
            // Unity serializes them.
            if (t.IsGenericType || t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                return false;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // A [Serializable] class or struct whose fields the serializer walks (not a primitive, string, Object or collection).
        internal static bool IsComposite(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && !t.IsArray && !IsList(t) && IsSerializableType(t);
        }

        internal static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        // --- defaults --------------------------------------------------------------------------------------------

        // What the serializer gives a fresh object: no null strings, arrays, lists or [Serializable] class fields.
        internal static void ApplyDefaults(object target)
        {
            ApplyDefaults(target, 0);
        }

        private static void ApplyDefaults(object target, int depth)
        {
            foreach (FieldInfo f in Of(target.GetType()))
            {
                Type ft = f.FieldType;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (ft == typeof(string))
                    {
                        f.SetValue(target, string.Empty);
                    }
                    else if (ft.IsArray)
                    {
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (IsList(ft))
                    {
                        f.SetValue(target, Activator.CreateInstance(ft));
                    }
                    else if (IsComposite(ft) && !ft.IsValueType && depth < MaxDepth)
                    {
                        object inst = New(ft);
                        ApplyDefaults(inst, depth + 1);
                        f.SetValue(target, inst);
                    }
                }
                else if (IsComposite(ft) && !ft.IsValueType && depth < MaxDepth)
                {
                    ApplyDefaults(v, depth + 1);
                }
            }
        }

        // --- deep copy (Instantiate) -----------------------------------------------------------------------------

        // Copies every serialized field of source into target; Objects found in map are replaced by their copies.
        internal static void CopyInto(object source, object target, Dictionary<Object, Object> map)
        {
            CopyInto(source, target, map, 0);
        }

        private static void CopyInto(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Of(source.GetType()))
            {
                f.SetValue(target, Copy(f.GetValue(source), map, depth));
            }
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                if (map != null && map.TryGetValue(o, out Object mapped))
                {
                    return mapped;
                }
                return o;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)value;
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(Copy(item, map, depth));
                }
                return copy;
            }
            if (depth >= MaxDepth || !IsSerializableType(t))
            {
                return t.IsValueType ? value : null;
            }
            if (t.IsValueType)
            {
                // The boxed value is already a copy; only reference fields inside need copying.
                object boxed = value;
                object result = RuntimeHelpers.GetUninitializedObject(t);
                // Every field of the struct is carried over, non-serialized ones too, while
                // Unity's clone goes through serialization and leaves those at their defaults.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    f.SetValue(result, f.GetValue(boxed));
                }
                foreach (FieldInfo f in Of(t))
                {
                    if (!f.FieldType.IsValueType || IsComposite(f.FieldType))
                    {
                        f.SetValue(result, Copy(f.GetValue(boxed), map, depth + 1));
                    }
                }
                return result;
            }
            object inst = New(t);
            CopyInto(value, inst, map, depth + 1);
            return inst;
        }

        // --- JSON values (view loader) ---------------------------------------------------------------------------

        internal static FieldInfo FieldByName(Type type, string name)
        {
            List<FieldInfo> fields = Of(type);
            foreach (FieldInfo f in fields)
            {
                if (f.Name == name)
                {
                    return f;
                }
            }
            // The case-insensitive and m_ or _ prefixed fallbacks go beyond JsonUtility, which
            // matches only exact field names.
            foreach (FieldInfo f in fields)
            {
                if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(f.Name, "m_" + name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(f.Name, "_" + name, StringComparison.OrdinalIgnoreCase))
                {
                    return f;
                }
            }
            return null;
        }

        // Converts a JSON value to type t with JsonUtility's rules; Object references go through resolve(text, type).
        internal static object FromJson(JsonElement e, Type t, Func<string, Type, Object> resolve, object existing, string where)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            // A reference is read as a path string passed to resolve, whereas JsonUtility writes
            // and reads an Object reference as an object holding its instanceID.
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.String)
                {
                    return resolve != null ? resolve(e.GetString(), t) : null;
                }
                Debug.LogWarning("View " + where + ": a reference must be a path string, got " + e.GetRawText());
                return null;
            }
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            }
            if (t == typeof(bool))
            {
                switch (e.ValueKind)
                {
                    case JsonValueKind.True:
                        return true;
                    case JsonValueKind.False:
                        return false;
                    case JsonValueKind.Number:
                        return e.GetDouble() != 0;
                    default:
                        return bool.Parse(e.GetString());
                }
            }
            // Enum names are accepted here, case-insensitively, beside numbers, whereas
            // JsonUtility reads enums only as their numeric value.
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number)
                {
                    return Enum.ToObject(t, e.GetInt64());
                }
                return Enum.Parse(t, e.GetString(), true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (e.ValueKind == JsonValueKind.Number)
                {
                    if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                    {
                        return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                    }
                    if (e.TryGetInt64(out long l))
                    {
                        return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                    }
                    return Convert.ChangeType(Math.Round(e.GetDouble()), t, CultureInfo.InvariantCulture);
                }
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                {
                    return Convert.ChangeType(e.GetBoolean() ? 1 : 0, t, CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || IsList(t))
            {
                Type et = ElementType(t);
                List<object> items = new List<object>();
                if (e.ValueKind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in e.EnumerateArray())
                    {
                        items.Add(FromJson(item, et, resolve, null, where));
                    }
                }
                else
                {
                    // A single non-array value becomes a one-element collection, which JsonUtility
                    // does not do.
                    items.Add(FromJson(e, et, resolve, null, where));
                }
                if (t.IsArray)
                {
                    Array array = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(items[i], i);
                    }
                    return array;
                }
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in items)
                {
                    list.Add(item);
                }
                return list;
            }
            return Composite(e, t, resolve, existing, where);
        }

        private static object Composite(JsonElement e, Type t, Func<string, Type, Object> resolve, object existing, string where)
        {
            List<FieldInfo> fields = Of(t);
            if (e.ValueKind == JsonValueKind.Object)
            {
                object inst = existing ?? New(t);
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    FieldInfo f = FieldByName(t, p.Name);
                    if (f == null)
                    {
                        object converted = Implicit(e, t, resolve, where);
                        if (converted != null)
                        {
                            return converted;
                        }
                        Debug.LogWarning("View " + where + ": " + t.Name + " has no serialized field '" + p.Name + "'.");
                        continue;
                    }
                    f.SetValue(inst, FromJson(p.Value, f.FieldType, resolve, f.GetValue(inst), where));
                }
                if (existing == null && !t.IsValueType)
                {
                    ApplyDefaults(inst);
                }
                return inst;
            }
            // A JSON array that fills the leading numeric fields in order, such as [1, 2, 3] for a
            // struct of three floats, is a shortcut of this stub that JsonUtility does not accept.
            if (e.ValueKind == JsonValueKind.Array && fields.Count >= e.GetArrayLength() && AllNumeric(fields, e.GetArrayLength()))
            {
                object inst = existing ?? New(t);
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    fields[i].SetValue(inst, FromJson(item, fields[i].FieldType, resolve, null, where));
                    i++;
                }
                return inst;
            }
            object viaOperator = Implicit(e, t, resolve, where);
            if (viaOperator != null)
            {
                return viaOperator;
            }
            Debug.LogWarning("View " + where + ": can't read " + e.GetRawText() + " as " + t.Name + ".");
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        }

        private static bool AllNumeric(List<FieldInfo> fields, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Type ft = fields[i].FieldType;
                if (!(ft == typeof(float) || ft == typeof(double) || ft == typeof(int) || ft == typeof(byte) || ft == typeof(long) || ft == typeof(short)))
                {
                    return false;
                }
            }
            return true;
        }

        // A type such as ObscuredInt read from a plain value through its implicit conversion.
        private static object Implicit(JsonElement e, Type t, Func<string, Type, Object> resolve, string where)
        {
            List<Type> candidates = new List<Type>();
            Dictionary<Type, MethodInfo> operators = new Dictionary<Type, MethodInfo>();
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters().Length == 1)
                {
                    Type pt = m.GetParameters()[0].ParameterType;
                    candidates.Add(pt);
                    operators[pt] = m;
                }
            }
            Type[] order;
            switch (e.ValueKind)
            {
                case JsonValueKind.Number:
                    order = e.TryGetInt64(out _) ? new[] { typeof(int), typeof(long), typeof(float), typeof(double), typeof(decimal) }
                        : new[] { typeof(float), typeof(double), typeof(decimal) };
                    break;
                case JsonValueKind.String:
                    order = new[] { typeof(string) };
                    break;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    order = new[] { typeof(bool) };
                    break;
                default:
                    order = null;
                    break;
            }
            Type chosen = null;
            if (order != null)
            {
                foreach (Type o in order)
                {
                    if (candidates.Contains(o))
                    {
                        chosen = o;
                        break;
                    }
                }
            }
            else
            {
                foreach (Type c in candidates)
                {
                    if (c.IsValueType && !c.IsPrimitive && IsSerializableType(c))
                    {
                        chosen = c;
                        break;
                    }
                }
            }
            if (chosen == null)
            {
                return null;
            }
            object plain = FromJson(e, chosen, resolve, null, where);
            return operators[chosen].Invoke(null, new[] { plain });
        }
    }
}
