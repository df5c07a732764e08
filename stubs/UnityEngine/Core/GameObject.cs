// Stands in for UnityEngine.GameObject: components, activation, layer and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformValue;
        internal bool activeSelfValue = true;
        internal bool isAsset;       // held outside the scene: a loaded asset, or a copy still being built
        internal bool dontDestroy;   // root kept across scene loads

        /// <summary>
        /// Any int is kept as the layer in this stub, unlike Unity, which rejects a layer outside 0
        /// to 31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is kept as the tag in this stub, unlike Unity, which throws for a tag that is
        /// not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.go = this;
            this.components.Add(t);
            transformValue = t;
            Engine.Register(this);
        }

        // a bare object for the cloner: no transform, not registered yet
        internal GameObject(bool bare)
        {
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parentValue)
                {
                    if (!t.go.activeSelfValue)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>Active in hierarchy, in the scene and not destroyed: behaviours here get their messages.</summary>
        internal bool IsLive
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = transformValue; t != null; t = t.parentValue)
                {
                    if (!t.go.activeSelfValue || t.go.isAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>No ancestor is an asset (or under construction).</summary>
        internal bool InScene
        {
            get
            {
                for (Transform t = transformValue; t != null; t = t.parentValue)
                {
                    if (t.go.isAsset)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
            {
                return;
            }
            bool wasLive = IsLive;
            activeSelfValue = value;
            Engine.LiveChanged(this, wasLive);
        }

        #region Components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
            {
                return transformValue;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            // Only the first type named by RequireComponent is added in this stub, unlike Unity,
            // which adds every type the attribute names.
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (require.m_Type0 != null && GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            Component c = Component.Create(type, this);
            components.Add(c);
            if (IsLive)
            {
                Engine.Wake(c);
            }
            return c;
        }

        Transform ReplaceTransform(Type type)
        {
            Transform old = transformValue;
            if (type.IsInstanceOfType(old))
            {
                return old;
            }
            Transform t = (Transform)Component.Create(type, this);
            t.localPositionValue = old.localPositionValue;
            t.localRotationValue = old.localRotationValue;
            t.localScaleValue = old.localScaleValue;
            t.parentValue = old.parentValue;
            t.children.AddRange(old.children);
            foreach (Transform child in t.children)
            {
                child.parentValue = t;
            }
            if (t.parentValue != null)
            {
                List<Transform> siblings = t.parentValue.children;
                siblings[siblings.IndexOf(old)] = t;
            }
            components[components.IndexOf(old)] = t;
            transformValue = t;
            old.destroyed = true;
            return t;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), list, true, includeInactive);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(this, typeof(T), list, true, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, Type type, List<T> list, bool children, bool includeInactive)
        {
            if (children && !includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            if (children)
            {
                foreach (Transform child in go.transformValue.children)
                {
                    Collect(child.go, type, list, true, includeInactive);
                }
            }
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // This stub delivers the message even when the object is inactive, unlike Unity, which
            // sends no messages to inactive objects.
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour && !c.destroyed)
                {
                    received |= Engine.CallMessage(c, methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        #endregion
    }
}
