// Stand-in for UnityEngine.JsonUtility (Unity engine), plus the serialization rules the stand-ins share.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>
    /// Unity's JSON rules: public fields and [SerializeField] non-public fields (not static, const,
    /// readonly or [NonSerialized]) of [Serializable] classes and structs; arrays and List&lt;T&gt; of
    /// these (not nested); enums as ints; no properties, no dictionaries. See UnityEngine.StandIn.Serialization.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            if (!StandIn.Serialization.IsObjectType(obj.GetType()))
            {
                return "{}";
            }
            return StandIn.Serialization.ToJsonNode(obj).ToJsonString(StandIn.Serialization.WriteOptions(prettyPrint));
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            // In this stub, empty or whitespace JSON gives the type's default value (null for a
            // class). Unity's JsonUtility instead throws an ArgumentException saying the document
            // is empty.
            if (string.IsNullOrWhiteSpace(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // The root element is not checked to be a JSON object here, so a root array is read by
            // the type rules below (for a class, into its fields in order). Unity's JsonUtility
            // throws an ArgumentException saying the JSON must represent an object type.
            using (JsonDocument document = StandIn.Serialization.Parse(json))
            {
                return StandIn.Serialization.FromJson(document.RootElement, type);
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>
    /// A struct that stands for one plain value in JSON (the ACTk Obscured* types): it is written as
    /// that value and read back from it.
    /// </summary>
    internal interface IPlainValue
    {
        Type PlainType { get; }

        object PlainValue { get; }

        /// <summary>A boxed copy of this type holding <paramref name="value"/>.</summary>
        object WithPlainValue(object value);
    }

    /// <summary>
    /// Unity's serialized-field rules, shared by JsonUtility, the view loader and Instantiate.
    /// Reading is lenient where Unity's data is unambiguous: a number may come as a string, an enum
    /// as its name, and a struct whose fields are all numbers (Vector2/3/4, Color, Quaternion, Rect)
    /// as an array of them in field order. UnityEngine.Object references are written as
    /// {"instanceID": n} and never read here (the view loader sets them).
    /// </summary>
    public static class Serialization
    {
        private const int MaxDepth = 10;

        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();

        private static readonly JsonDocumentOptions readOptions = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip
        };

        /// <summary>The serialized fields of <paramref name="type"/>, base class fields first.</summary>
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            return fieldCache.GetOrAdd(type, FindFields);
        }

        /// <summary>Reads a value of <paramref name="type"/> from JSON.</summary>
        public static object FromJson(JsonElement element, Type type)
        {
            if (type == typeof(string))
            {
                return ReadString(element);
            }
            if (type.IsEnum)
            {
                return ReadEnum(element, type);
            }
            if (type.IsPrimitive)
            {
                return ReadPrimitive(element, type);
            }
            if (type.IsValueType && typeof(IPlainValue).IsAssignableFrom(type))
            {
                IPlainValue blank = (IPlainValue)Activator.CreateInstance(type);
                return blank.WithPlainValue(FromJson(element, blank.PlainType));
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                IList items = ReadItems(element, elementType);
                Array array = Array.CreateInstance(elementType, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (IsList(type, out Type itemType))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in ReadItems(element, itemType))
                {
                    list.Add(item);
                }
                return list;
            }
            if (element.ValueKind == JsonValueKind.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            object target = CreateInstance(type);
            if (element.ValueKind == JsonValueKind.Array)
            {
                FillInOrder(element, target);
            }
            else
            {
                Overwrite(element, target);
            }
            return target;
        }

        /// <summary>
        /// Sets the serialized fields of <paramref name="target"/> that the JSON object names; the
        /// others keep their values. UnityEngine.Object references are left alone.
        /// </summary>
        public static void Overwrite(JsonElement element, object target)
        {
            if (target == null || element.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                if (!element.TryGetProperty(field.Name, out JsonElement property) || HoldsObjectReferences(field.FieldType))
                {
                    continue;
                }
                Type fieldType = field.FieldType;
                object current = field.GetValue(target);
                if (property.ValueKind == JsonValueKind.Object && current != null && IsObjectType(fieldType)
                    && !typeof(IPlainValue).IsAssignableFrom(fieldType))
                {
                    // Nested class or struct: overwrite in place (a struct through its boxed copy).
                    Overwrite(property, current);
                    field.SetValue(target, current);
                }
                else
                {
                    field.SetValue(target, FromJson(property, fieldType));
                }
            }
        }

        /// <summary>Writes a value as a JSON node (Unity's rules).</summary>
        public static JsonNode ToJsonNode(object value)
        {
            if (value == null)
            {
                return null;
            }
            return ToJsonNode(value, value.GetType(), 0);
        }

        internal static JsonSerializerOptions WriteOptions(bool pretty)
        {
            return new JsonSerializerOptions
            {
                WriteIndented = pretty,
                IndentSize = 4,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
            };
        }

        internal static JsonDocument Parse(string json)
        {
            try
            {
                return JsonDocument.Parse(json, readOptions);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }

        /// <summary>A class or struct written as a JSON object (not a primitive, string, enum, collection or plain value).</summary>
        internal static bool IsObjectType(Type type)
        {
            return !type.IsPrimitive && !type.IsEnum && type != typeof(string) && !type.IsArray && !IsList(type, out _)
                && !typeof(IPlainValue).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static JsonNode ToJsonNode(object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return JsonValue.Create((string)value ?? string.Empty);
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value ?? 0, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                return WritePrimitive(value ?? Activator.CreateInstance(type));
            }
            if (typeof(IPlainValue).IsAssignableFrom(type) && type.IsValueType)
            {
                IPlainValue plain = (IPlainValue)(value ?? Activator.CreateInstance(type));
                return ToJsonNode(plain.PlainValue, plain.PlainType, depth);
            }
            if (typeof(Object).IsAssignableFrom(type) && depth > 0)
            {
                Object reference = value as Object;
                return new JsonObject { ["instanceID"] = reference == null ? 0 : reference.GetInstanceID() };
            }
            if (type.IsArray || IsList(type, out _))
            {
                Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                JsonArray array = new JsonArray();
                if (value != null)
                {
                    foreach (object item in (IEnumerable)value)
                    {
                        array.Add(ToJsonNode(item, elementType, depth + 1));
                    }
                }
                return array;
            }
            JsonObject json = new JsonObject();
            if (depth > MaxDepth)
            {
                return json;
            }
            if (value == null)
            {
                // Unity has no null for serializable classes: it writes a default instance.
                value = CreateInstance(type);
            }
            foreach (FieldInfo field in Fields(type))
            {
                json[field.Name] = ToJsonNode(field.GetValue(value), field.FieldType, depth + 1);
            }
            return json;
        }

        private static JsonNode WritePrimitive(object value)
        {
            switch (value)
            {
                case bool b:
                    return JsonValue.Create(b);
                case char c:
                    return JsonValue.Create(c.ToString());
                case float f:
                    return float.IsFinite(f) ? JsonValue.Create(f) : JsonValue.Create(f.ToString(CultureInfo.InvariantCulture));
                case double d:
                    return double.IsFinite(d) ? JsonValue.Create(d) : JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
                case ulong u:
                    return JsonValue.Create(u);
                default:
                    return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
        }

        private static FieldInfo[] FindFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                chain.Add(t);
            }
            chain.Reverse();
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (IsSerializableType(field.FieldType, true))
                    {
                        fields.Add(field);
                    }
                }
            }
            return fields.ToArray();
        }

        private static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (type.IsPrimitive)
            {
                return type != typeof(IntPtr) && type != typeof(UIntPtr);
            }
            if (type == typeof(string) || type.IsEnum || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            }
            if (IsList(type, out Type itemType))
            {
                return allowCollection && IsSerializableType(itemType, false);
            }
            if (type.IsGenericTypeDefinition || type.IsAbstract || type.IsInterface || type.IsPointer || type.IsByRef
                || typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.Assembly == typeof(object).Assembly || (type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal)))
            {
                return false;
            }
#pragma warning disable SYSLIB0050 // [Serializable] is how Unity marks serializable classes.
            return (type.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
        }

        private static bool IsList(Type type, out Type itemType)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                itemType = type.GetGenericArguments()[0];
                return true;
            }
            itemType = null;
            return false;
        }

        private static bool HoldsObjectReferences(Type type)
        {
            if (type.IsArray)
            {
                type = type.GetElementType();
            }
            else if (IsList(type, out Type itemType))
            {
                type = itemType;
            }
            return typeof(Object).IsAssignableFrom(type);
        }

        private static IList ReadItems(JsonElement element, Type itemType)
        {
            List<object> items = new List<object>();
            if (element.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in element.EnumerateArray())
                {
                    items.Add(FromJson(item, itemType));
                }
            }
            return items;
        }

        private static void FillInOrder(JsonElement array, object target)
        {
            int index = 0;
            FieldInfo[] fields = (FieldInfo[])Fields(target.GetType());
            foreach (JsonElement item in array.EnumerateArray())
            {
                if (index >= fields.Length)
                {
                    break;
                }
                fields[index].SetValue(target, FromJson(item, fields[index].FieldType));
                index++;
            }
        }

        private static object CreateInstance(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static string ReadString(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Null:
                case JsonValueKind.Undefined:
                    return null;
                default:
                    return element.GetRawText();
            }
        }

        private static object ReadEnum(JsonElement element, Type type)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Number:
                    return Enum.ToObject(type, element.TryGetInt64(out long n) ? n : (long)element.GetDouble());
                case JsonValueKind.String:
                    return Enum.Parse(type, element.GetString(), true);
                default:
                    return Activator.CreateInstance(type);
            }
        }

        private static object ReadPrimitive(JsonElement element, Type type)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.True:
                case JsonValueKind.False:
                    bool flag = element.ValueKind == JsonValueKind.True;
                    return type == typeof(bool) ? flag : Convert.ChangeType(flag ? 1 : 0, type, CultureInfo.InvariantCulture);
                case JsonValueKind.Number:
                    if (type == typeof(bool))
                    {
                        return element.GetDouble() != 0d;
                    }
                    if (type == typeof(float) || type == typeof(double))
                    {
                        return Convert.ChangeType(element.GetDouble(), type, CultureInfo.InvariantCulture);
                    }
                    if (type == typeof(char))
                    {
                        return (char)element.GetInt32();
                    }
                    if (element.TryGetInt64(out long whole))
                    {
                        return Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
                    }
                    if (type == typeof(ulong) && element.TryGetUInt64(out ulong big))
                    {
                        return big;
                    }
                    return Convert.ChangeType(Math.Truncate(element.GetDouble()), type, CultureInfo.InvariantCulture);
                case JsonValueKind.String:
                    string text = element.GetString();
                    if (type == typeof(char))
                    {
                        return string.IsNullOrEmpty(text) ? '\0' : text[0];
                    }
                    if (type == typeof(bool))
                    {
                        return text == "1" || bool.TryParse(text, out bool parsed) && parsed;
                    }
                    return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                default:
                    return Activator.CreateInstance(type);
            }
        }
    }
}
