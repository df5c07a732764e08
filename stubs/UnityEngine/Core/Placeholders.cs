// Stands in for the scene and prefab data the editor would have filled in: blank placeholders for empty serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
    public static class Placeholders
    {
        const int MaxDepth = 3;

        static GameObject[] sceneRoots = new GameObject[0];

        /// <summary>Host setting: fields ("Type.field") whose component sits on the holder's own object, as in the prefab.</summary>
        public static readonly HashSet<string> OnHolder = new HashSet<string>();

        /// <summary>A field whose prefab carries a subclass of the field's type (or a GameObject field whose object carries a component): the component type its placeholder gets.</summary>
        public static readonly Dictionary<FieldInfo, Type> Kinds = new Dictionary<FieldInfo, Type>();

        /// <summary>An array field the code indexes by a fixed count: that many placeholders.</summary>
        public static readonly Dictionary<FieldInfo, int> Counts = new Dictionary<FieldInfo, int>();

        /// <summary>
        /// For every component under root, fills each empty serialized field declared by the game's code:
        /// the nearest of the holder and its parents carrying exactly that game component type, else the
        /// scene's one root object carrying it (a live root, or one of `scene`, the roots of a scene
        /// being built), else a new child carrying the component (up to 3 levels deep; held
        /// out of the scene if the code clones it), a new child GameObject, a blank art asset or
        /// ScriptableObject; null lists/arrays become empty (an array read at fixed indexes that long),
        /// null strings "", null [Serializable] classes new instances.
        /// </summary>
        public static void Fill(GameObject root, params GameObject[] scene)
        {
            sceneRoots = scene;
            Fill(root, 0);
        }

        /// <summary>An asset type that can be made blank: not a component, GameObject or ScriptableObject, with a public parameterless constructor.</summary>
        public static bool IsArt(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && t != typeof(Object) && !t.IsAbstract
                && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject) && !typeof(ScriptableObject).IsAssignableFrom(t)
                && t.GetConstructor(Type.EmptyTypes) != null;
        }

        static void Fill(GameObject root, int depth)
        {
            foreach (Component c in root.GetComponentsInChildren<Component>(true))
            {
                FillFields(c, c.GetType(), c.go, depth, 0);
            }
        }

        static void FillFields(object target, Type type, GameObject holder, int depth, int nesting)
        {
            for (Type t = type; t != null && t != typeof(object) && !Cloner.IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Cloner.IsSerialized(f))
                    {
                        continue;
                    }
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (!(value as Object) && OnHolder.Contains(t.Name + "." + f.Name))
                        {
                            Component part = holder.AddComponent(ft);
                            f.SetValue(target, part);
                            FillFields(part, ft, holder, depth, 0);
                        }
                        // A field the inspector hides was never filled in the editor: the code sets it.
                        else if (!(value as Object) && !f.IsDefined(typeof(HideInInspector), true))
                        {
                            Object blank = Blank(Kinds.TryGetValue(f, out Type kind) ? kind : ft, f.Name, holder, depth, IsTemplate(f));
                            // A GameObject field whose prefab carries a component: the object holding it.
                            f.SetValue(target, ft == typeof(GameObject) && blank is Component part ? part.gameObject : blank);
                        }
                    }
                    else if (ft == typeof(string))
                    {
                        if (value == null)
                        {
                            f.SetValue(target, "");
                        }
                    }
                    else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        Type element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        if (value == null)
                        {
                            IsTemplate(f);
                            int count = Counts.TryGetValue(f, out count) ? count : sizes.TryGetValue(f, out count) ? count : 0;
                            value = ft.IsArray ? Array.CreateInstance(element, count) : Activator.CreateInstance(ft);
                            f.SetValue(target, value);
                        }
                        if (typeof(Object).IsAssignableFrom(element))
                        {
                            IList list = (IList)value;
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (!(list[i] as Object))
                                {
                                    list[i] = Blank(element, f.Name + i, holder, depth, false);
                                }
                            }
                        }
                    }
                    else if (ft.IsClass && nesting < 5)
                    {
                        if (value == null)
                        {
                            value = Cloner.CreateFresh(ft);
                            f.SetValue(target, value);
                        }
                        FillFields(value, ft, holder, depth, nesting + 1);
                    }
                }
            }
        }

        /// <summary>
        /// A template (`template`: a field the code hands to Instantiate) is held out of the scene as a
        /// prefab is: no messages, no Update; only its clones run.
        /// </summary>
        static Object Blank(Type type, string name, GameObject holder, int depth, bool template)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!Cloner.IsEngineType(type) && !template)
                {
                    // A prefab's part points back at the prefab that holds it.
                    for (Transform t = holder.transformValue; t != null; t = t.parentValue)
                    {
                        Component owner = t.go.components.Find(c => c.GetType() == type && !c.destroyed);
                        if (owner)
                        {
                            return owner;
                        }
                    }
                    foreach (GameObject go in Engine.AllGameObjects().Concat(sceneRoots))
                    {
                        Component existing = go.transformValue.parentValue == null ? go.components.Find(c => c.GetType() == type && !c.destroyed) : null;
                        if (existing)
                        {
                            return existing;
                        }
                    }
                }
                if (depth >= MaxDepth || type.IsAbstract || type.IsInterface)
                {
                    return null;
                }
                // A collider routes touches and contacts to its own object: the first one sits there.
                if (typeof(Collider).IsAssignableFrom(type) && holder.GetComponent(type) == null)
                {
                    return holder.AddComponent(type);
                }
                GameObject child = NewChild(name, holder);
                Component c = child.AddComponent(type);
                Fill(child, depth + 1);
                if (!template)
                {
                    Finish(child);
                }
                return c;
            }
            if (type == typeof(GameObject))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                GameObject child = NewChild(name, holder);
                if (!template)
                {
                    Finish(child);
                }
                return child;
            }
            Object blank = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                blank = ScriptableObject.CreateInstance(type);
            }
            else if (IsArt(type))
            {
                blank = (Object)Activator.CreateInstance(type);
            }
            if (blank != null)
            {
                blank.name = name;
            }
            return blank;
        }

        /// <summary>A child held out of the scene while it is built, so its Awake sees filled fields.</summary>
        static GameObject NewChild(string name, GameObject holder)
        {
            GameObject child = new GameObject(name);
            child.isAsset = true;
            if (holder.transformValue is RectTransform)
            {
                child.AddComponent(typeof(RectTransform));
            }
            child.transformValue.SetParent(holder.transformValue, false);
            return child;
        }

        static readonly HashSet<FieldInfo> templates = new HashSet<FieldInfo>();
        /// <summary>An array field the code reads at a fixed index: the length that index needs.</summary>
        static readonly Dictionary<FieldInfo, int> sizes = new Dictionary<FieldInfo, int>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        /// <summary>
        /// The field is loaded right before a call to Object.Instantiate somewhere in its assembly's code
        /// (the scan also notes the fixed indexes arrays are read at).
        /// </summary>
        static bool IsTemplate(FieldInfo field)
        {
            if (scanned.Add(field.DeclaringType.Assembly))
            {
                ScanInstantiateCalls(field.DeclaringType.Assembly);
            }
            return templates.Contains(field);
        }

        static readonly Dictionary<short, OpCode> opCodes = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);

        static void ScanInstantiateCalls(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            foreach (Type type in types)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (MethodBase method in type.GetMethods(all).Cast<MethodBase>().Concat(type.GetConstructors(all)))
                {
                    byte[] il = method.GetMethodBody()?.GetILAsByteArray();
                    FieldInfo lastField = null;
                    FieldInfo indexed = null;
                    int index = 0;
                    for (int i = 0; il != null && i < il.Length;)
                    {
                        short value = il[i] == 0xFE && i + 1 < il.Length ? (short)(0xFE00 | il[i + 1]) : il[i];
                        if (!opCodes.TryGetValue(value, out OpCode op))
                        {
                            break;
                        }
                        i += op.Size;
                        int token = op.OperandType == OperandType.InlineNone ? 0 : BitConverter.ToInt32(il, Math.Min(i, il.Length - 4));
                        FieldInfo field = null;
                        try
                        {
                            if (op == OpCodes.Ldfld)
                            {
                                field = method.Module.ResolveField(token);
                            }
                            else if (op.Name.StartsWith("ldelem") && indexed != null)
                            {
                                sizes[indexed] = Math.Max(index + 1, sizes.TryGetValue(indexed, out int size) ? size : 0);
                            }
                            else if (op.Name.StartsWith("ldc.i4") && lastField != null && lastField.FieldType.IsArray)
                            {
                                index = op == OpCodes.Ldc_I4_S ? (sbyte)il[i] : op == OpCodes.Ldc_I4 ? token : op.Value - OpCodes.Ldc_I4_0.Value;
                                indexed = lastField;
                                i += OperandSize(op, il, i);
                                continue;
                            }
                            else if ((op == OpCodes.Call || op == OpCodes.Callvirt) && lastField != null)
                            {
                                MethodBase callee = method.Module.ResolveMethod(token);
                                if (callee.Name == "Instantiate" && callee.DeclaringType == typeof(Object))
                                {
                                    templates.Add(lastField);
                                }
                            }
                        }
                        catch (ArgumentException)
                        {
                        }
                        lastField = field;
                        indexed = null;
                        i += OperandSize(op, il, i);
                    }
                }
            }
        }

        static int OperandSize(OpCode op, byte[] il, int at)
        {
            switch (op.OperandType)
            {
                case OperandType.InlineNone:
                    return 0;
                case OperandType.ShortInlineBrTarget:
                case OperandType.ShortInlineI:
                case OperandType.ShortInlineVar:
                    return 1;
                case OperandType.InlineVar:
                    return 2;
                case OperandType.InlineI8:
                case OperandType.InlineR:
                    return 8;
                case OperandType.InlineSwitch:
                    return 4 + 4 * BitConverter.ToInt32(il, at);
                default:
                    return 4;
            }
        }

        static void Finish(GameObject child)
        {
            child.isAsset = false;
            Engine.LiveChanged(child, false);
        }
    }
}
