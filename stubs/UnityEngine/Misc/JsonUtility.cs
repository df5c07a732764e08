// Stands in for UnityEngine.JsonUtility: JSON of the fields Unity serializes (public or [SerializeField]).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Serialized: public or [SerializeField] instance fields (not static, const, readonly or [NonSerialized])
    /// whose type is a primitive, string, enum (as its number), a [Serializable] class or struct of the
    /// game or engine, a UnityEngine.Object reference (written as {"instanceID":n}, ignored on reading),
    /// or an array / List of those. Other types (DateTime, Dictionary, nullable, properties) are skipped,
    /// as Unity does. Null strings, lists and nested objects are written as "", [] and a default object.
    /// </summary>
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj, obj.GetType(), 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            object target = CreateInstance(type);
            using (JsonDocument document = Parse(json))
            {
                Fill(target, type, document.RootElement, 0);
            }
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null)
            {
                throw new ArgumentNullException(nameof(objectToOverwrite));
            }
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            using (JsonDocument document = Parse(json))
            {
                Fill(objectToOverwrite, objectToOverwrite.GetType(), document.RootElement, 0);
            }
        }

        #region Fields

        private static JsonDocument Parse(string json)
        {
            JsonDocument document;
            try
            {
                document = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            if (document.RootElement.ValueKind != JsonValueKind.Object)
            {
                document.Dispose();
                throw new ArgumentException("JSON must represent an object type.");
            }
            return document;
        }

        /// <summary>Serialized fields, base class first; the engine's Object classes contribute none.</summary>
        private static List<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (typeof(Object).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly)
                {
                    break;
                }
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
                        && IsSerializable(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            return fields;
        }

        private static bool IsSerializable(Type t)
        {
            if (IsSimple(t) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            Type element = ElementType(t);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializable(element);
            }
            return IsSerializableClass(t);
        }

        private static bool IsSimple(Type t)
        {
            return t.IsEnum || t == typeof(string) || t == typeof(bool) || t == typeof(float) || t == typeof(double)
                || t == typeof(int) || t == typeof(uint) || t == typeof(long) || t == typeof(ulong)
                || t == typeof(short) || t == typeof(ushort) || t == typeof(byte) || t == typeof(sbyte);
        }

        private static bool IsSerializableClass(Type t)
        {
            return (t.IsClass || (t.IsValueType && !t.IsPrimitive)) && !t.IsAbstract && !t.IsGenericTypeDefinition
                && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Element type of T[] or List&lt;T&gt;, else null.</summary>
        private static Type ElementType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return t.GetGenericArguments()[0];
            }
            return null;
        }

        private static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(t, true);
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        #endregion

        #region Writing

        private static void WriteObject(StringBuilder sb, object obj, Type type, int depth)
        {
            List<FieldInfo> fields = depth > MaxDepth ? new List<FieldInfo>() : SerializedFields(type);
            if (fields.Count == 0)
            {
                sb.Append("{}");
                return;
            }
            sb.Append('{');
            for (int i = 0; i < fields.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteString(sb, fields[i].Name);
                sb.Append(':');
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, depth + 1);
            }
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? string.Empty);
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type == typeof(float))
            {
                sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            }
            else if (IsSimple(type))
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                sb.Append("{\"instanceID\":");
                sb.Append(o == null ? 0 : o.GetInstanceID());
                sb.Append('}');
            }
            else if (ElementType(type) != null)
            {
                WriteList(sb, (IList)value, ElementType(type), depth);
            }
            else
            {
                WriteObject(sb, value ?? CreateInstance(type), type, depth);
            }
        }

        private static void WriteList(StringBuilder sb, IList list, Type element, int depth)
        {
            if (list == null || list.Count == 0)
            {
                sb.Append("[]");
                return;
            }
            sb.Append('[');
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                }
                WriteValue(sb, list[i], element, depth + 1);
            }
            sb.Append(']');
        }

        private static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }

        #endregion

        #region Reading

        private static void Fill(object target, Type type, JsonElement json, int depth)
        {
            if (depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo field in SerializedFields(type))
            {
                if (json.TryGetProperty(field.Name, out JsonElement element)
                    && TryRead(field.FieldType, element, field.GetValue(target), depth + 1, out object value))
                {
                    field.SetValue(target, value);
                }
            }
        }

        /// <summary>Reads element as type; false when it does not fit (the field then keeps its value).</summary>
        private static bool TryRead(Type type, JsonElement e, object existing, int depth, out object value)
        {
            value = null;
            JsonValueKind kind = e.ValueKind;
            if (type == typeof(string))
            {
                if (kind == JsonValueKind.String)
                {
                    value = e.GetString();
                    return true;
                }
                if (kind == JsonValueKind.Null)
                {
                    return true;
                }
                if (kind == JsonValueKind.Number || kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    value = e.GetRawText();
                    return true;
                }
                return false;
            }
            if (type == typeof(bool))
            {
                if (kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    value = kind == JsonValueKind.True;
                    return true;
                }
                if (kind == JsonValueKind.Number)
                {
                    value = e.GetDouble() != 0;
                    return true;
                }
                return false;
            }
            if (type.IsEnum || IsSimple(type))
            {
                string text = kind == JsonValueKind.Number ? e.GetRawText() : kind == JsonValueKind.String ? e.GetString() : null;
                return text != null && TryParseNumber(type, text, out value);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            Type element = ElementType(type);
            if (element != null)
            {
                if (kind != JsonValueKind.Array)
                {
                    return false;
                }
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement item in e.EnumerateArray())
                {
                    list.Add(TryRead(element, item, null, depth, out object v) ? v : Default(element));
                }
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    value = array;
                }
                else
                {
                    value = list;
                }
                return true;
            }
            if (kind != JsonValueKind.Object)
            {
                return false;
            }
            value = existing ?? CreateInstance(type);
            Fill(value, type, e, depth);
            return true;
        }

        private static object Default(Type t)
        {
            if (t == typeof(string))
            {
                return string.Empty;
            }
            return t.IsValueType ? Activator.CreateInstance(t) : (typeof(Object).IsAssignableFrom(t) ? null : CreateInstance(t));
        }

        private static bool TryParseNumber(Type type, string text, out object value)
        {
            value = null;
            NumberStyles styles = NumberStyles.Float;
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type == typeof(float) || type == typeof(double))
            {
                if (!double.TryParse(text, styles, inv, out double d))
                {
                    return false;
                }
                value = type == typeof(float) ? (object)(float)d : d;
                return true;
            }
            string digits = text.TrimStart('-');
            if (type.IsEnum && digits.Length > 0 && !char.IsDigit(digits[0]))
            {
                if (Enum.TryParse(type, text, out object named))
                {
                    value = named;
                    return true;
                }
                return false;
            }
            Type target = type.IsEnum ? Enum.GetUnderlyingType(type) : type;
            object number;
            if (target == typeof(ulong))
            {
                if (!ulong.TryParse(text, NumberStyles.Integer, inv, out ulong u))
                {
                    return false;
                }
                number = u;
            }
            else if (long.TryParse(text, NumberStyles.Integer, inv, out long l))
            {
                number = l;
            }
            else if (double.TryParse(text, styles, inv, out double d))
            {
                number = (long)d;
            }
            else
            {
                return false;
            }
            try
            {
                object converted = Convert.ChangeType(number, target, inv);
                value = type.IsEnum ? Enum.ToObject(type, converted) : converted;
                return true;
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        #endregion
    }
}
