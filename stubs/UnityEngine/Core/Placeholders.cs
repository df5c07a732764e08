// Stands in for the scene and prefab data the editor would have filled in: blank placeholders for empty serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Placeholders
    {
        const int MaxDepth = 3;

        static GameObject[] sceneRoots = new GameObject[0];

        /// <summary>Host setting: fields ("Type.field") whose component sits on the holder's own object, as in the prefab.</summary>
        public static readonly HashSet<string> OnHolder = new HashSet<string>();

        /// <summary>
        /// For every component under root, fills each empty serialized field declared by the game's code:
        /// the nearest of the holder and its parents carrying exactly that game component type, else the scene's one root object carrying it (a live root, or one of
        /// `scene`, the roots of a scene being built), else a new child carrying the component (up to 3
        /// levels deep), a new child GameObject, a blank art asset or ScriptableObject; null lists/arrays
        /// become empty, null strings "", null [Serializable] classes new instances.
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
                        else if (!(value as Object))
                        {
                            f.SetValue(target, Blank(ft, f.Name, holder, depth));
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
                            f.SetValue(target, ft.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(ft));
                        }
                        else if (typeof(Object).IsAssignableFrom(element))
                        {
                            IList list = (IList)value;
                            for (int i = 0; i < list.Count; i++)
                            {
                                if (!(list[i] as Object))
                                {
                                    list[i] = Blank(element, f.Name + i, holder, depth);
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

        static Object Blank(Type type, string name, GameObject holder, int depth)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!Cloner.IsEngineType(type))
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
                GameObject child = NewChild(name, holder);
                Component c = child.AddComponent(type);
                Fill(child, depth + 1);
                Finish(child);
                return c;
            }
            if (type == typeof(GameObject))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                GameObject child = NewChild(name, holder);
                Finish(child);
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

        static void Finish(GameObject child)
        {
            child.isAsset = false;
            Engine.LiveChanged(child, false);
        }
    }
}
