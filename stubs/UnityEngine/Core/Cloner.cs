// Stands in for Unity's object cloning behind Object.Instantiate: serialized state copied, references into the copied tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        internal static Object Instantiate(Object original)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if ((object)source == null && original is Component)
            {
                source = ((Component)original).go;
            }
            if ((object)source == null)
            {
                Object copy = (Object)CreateFresh(original.GetType());
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            root.isAsset = true;
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            if (!source.InScene)
            {
                Placeholders.Fill(root);
            }
            root.isAsset = false;
            Engine.LiveChanged(root, false);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(true);
            copy.name = source.name;
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                if (c.destroyed)
                {
                    continue;
                }
                Component d = Component.Create(c.GetType(), copy);
                if (c is Transform st)
                {
                    Transform dt = (Transform)d;
                    dt.localPositionValue = st.localPositionValue;
                    dt.localRotationValue = st.localRotationValue;
                    dt.localScaleValue = st.localScaleValue;
                    dt.parentValue = parent;
                    if (parent != null)
                    {
                        parent.children.Add(dt);
                    }
                    copy.transformValue = dt;
                }
                if (c is Behaviour sb)
                {
                    ((Behaviour)d).enabledValue = sb.enabledValue;
                }
                copy.components.Add(d);
                map[c] = d;
            }
            Engine.Register(copy);
            foreach (Transform child in source.transformValue.children)
            {
                CopyTree(child.go, copy.transformValue, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields below the engine base classes: for the game's types the ones Unity serializes
        /// (public or [SerializeField], of a serializable type), for the engine's own types every field.
        /// Fields holding delegates are never copied (runtime listeners stay with the original).
        /// </summary>
        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (HoldsDelegates(f.FieldType) || (!engine && !IsSerialized(f)))
                    {
                        continue;
                    }
                    f.SetValue(target, CopyValue(f.GetValue(source), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field stays null here; Unity's serializer gives a null field of a custom
            // serializable class, an array or a list an empty instance in the clone.
            if (value == null)
            {
                return null;
            }
            if (map.TryGetValue(value, out object mapped))
            {
                return mapped;
            }
            Type t = value.GetType();
            if (value is Object || value is string || value is Delegate || t.IsValueType)
            {
                return value;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
                map[value] = copy;
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                }
                return copy;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                object copy = Activator.CreateInstance(t);
                map[value] = copy;
                if (value is IList list)
                {
                    foreach (object item in list)
                    {
                        ((IList)copy).Add(CopyValue(item, map));
                    }
                }
                else
                {
                    foreach (DictionaryEntry entry in (IDictionary)value)
                    {
                        ((IDictionary)copy)[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                    }
                }
                return copy;
            }
            if (IsFramework(t))
            {
                return value;
            }
            object fresh = CreateFresh(t);
            // One plain object reached through two fields stays shared in the copy here; Unity
            // serializes such objects by value, so its clone gets a separate copy for each field.
            map[value] = fresh;
            CopyFields(value, fresh, t, map);
            return fresh;
        }

        internal static object CreateFresh(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        static bool IsFramework(Type t)
        {
            string assembly = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || assembly.StartsWith("System") || assembly.StartsWith("Microsoft") || assembly == "netstandard";
        }

        internal static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly;
        }

        /// <summary>Unity's rule: public or [SerializeField], not static/readonly/[NonSerialized], of a type it can serialize.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializable(f.FieldType, true);
        }

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer)
            {
                return false;
            }
            if (t.IsArray)
            {
                return allowCollection && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializable(t.GetGenericArguments()[0], false);
            }
            // Any struct passes here, while Unity serializes a custom struct only when it is
            // marked [Serializable].
            if (t.IsValueType)
            {
                return true;
            }
            return !t.IsAbstract && !IsFramework(t) && (t.IsSerializable || IsEngineType(t));
        }

        static bool HoldsDelegates(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return HoldsDelegates(t.GetElementType());
            }
            if (t.IsGenericType)
            {
                foreach (Type a in t.GetGenericArguments())
                {
                    if (HoldsDelegates(a))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
