// Stands in for Unity's player loop: the host's handle that runs frames, loads scenes and holds the live objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60f;
        public static Action<string> Output = Console.WriteLine;
        public static List<string> SceneNames = new List<string>();
        public static Action<string> BuildScene;
        public static bool QuitRequested;

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool inEndOfFrame;
        internal static string activeScene = "";

        static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, AsyncOperation>> sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        #region Frames

        /// <summary>Runs one whole frame: Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys, input, scene load.</summary>
        public static void Frame()
        {
            Time.unscaledDeltaTime = FrameTime;
            // Unlike Unity, deltaTime is never clamped to Time.maximumDeltaTime here, so a large
            // FrameTime or timeScale runs every FixedUpdate step the frame covers.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.unscaledTimeValue += FrameTime;
            Time.timeValue += Time.deltaTime;
            Time.frameCount++;

            foreach (Behaviour b in Behaviours())
            {
                if (!b.started && b.enabledValue && b.awoken && !b.destroyed && b.go.IsLive)
                {
                    b.started = true;
                    CallMessage(b, "Start", null);
                }
            }
            float delta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && Time.fixedTimeValue + Time.fixedDeltaTime <= Time.timeValue + Time.Epsilon)
            {
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Send("FixedUpdate");
            }
            Time.deltaTime = delta;
            Send("Update");
            RunCoroutines(false);
            Send("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines(true);
            inEndOfFrame = false;
            RunDestroys();
            Input.NextFrame();
            RunSceneLoads();
        }

        /// <summary>The app leaves, once: OnApplicationPause(true), then OnApplicationQuit, to every live behaviour.</summary>
        public static void Quit()
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            foreach (string message in new[] { "OnApplicationPause", "OnApplicationQuit" })
            {
                foreach (Behaviour b in Behaviours())
                {
                    if (b.awoken && !b.destroyed && b.go.IsLive)
                    {
                        CallMessage(b, message, message == "OnApplicationPause" ? (object)true : null);
                    }
                }
            }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until the (unscaled) game clock has advanced by the seconds.</summary>
        public static void Wait(float seconds)
        {
            double until = Time.unscaledTimeValue + seconds - Time.Epsilon;
            while (Time.unscaledTimeValue < until)
            {
                Frame();
            }
        }

        /// <summary>Every behaviour on a live object, in creation order; callers check started and enabled.</summary>
        static List<Behaviour> Behaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in gameObjects)
            {
                if (!go.IsLive)
                {
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (c is Behaviour b)
                    {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        static void Send(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b.started && b.enabledValue && !b.destroyed && b.go.IsLive)
                {
                    CallMessage(b, message, null);
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner)
                {
                    c.Stop();
                }
            }
        }

        #endregion

        #region Messages and activation

        /// <summary>Calls the named message (private or public, on the type or a base) if declared; true when there was one.</summary>
        internal static bool CallMessage(Component target, string message, object value)
        {
            Type type = target.GetType();
            (Type, string) key = (type, message);
            if (!methods.TryGetValue(key, out MethodInfo[] found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length <= 1 && !m.IsAbstract && !m.ContainsGenericParameters)
                        {
                            list.Add(m);
                        }
                    }
                }
                found = list.ToArray();
                methods[key] = found;
            }
            MethodInfo chosen = null;
            foreach (MethodInfo m in found)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                {
                    chosen = m;
                    break;
                }
                if (ps.Length == 0 && chosen == null)
                {
                    chosen = m;
                }
            }
            if (chosen == null)
            {
                return false;
            }
            try
            {
                object result = chosen.Invoke(target, chosen.GetParameters().Length == 1 ? new object[] { value } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        /// <summary>Awake (once) then OnEnable for a component on a live object.</summary>
        internal static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null)
            {
                return;
            }
            if (!b.awoken)
            {
                b.awoken = true;
                CallMessage(b, "Awake", null);
            }
            if (b.enabledValue && !b.enableCalled && !b.destroyed && b.go.IsLive)
            {
                b.enableCalled = true;
                CallMessage(b, "OnEnable", null);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable through the object's subtree when it became live or stopped being live.</summary>
        internal static void LiveChanged(GameObject go, bool wasLive)
        {
            bool live = go.IsLive;
            if (live && !wasLive)
            {
                Activate(go);
            }
            else if (wasLive && !live)
            {
                Deactivate(go);
            }
        }

        static void Activate(GameObject go)
        {
            if (!go.IsLive)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed && go.IsLive)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in go.transformValue.children.ToArray())
            {
                Activate(child.go);
            }
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    CallMessage(b, "OnDisable", null);
                }
                if (c is MonoBehaviour mb)
                {
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transformValue.children.ToArray())
            {
                if (child.go.activeSelfValue && !child.go.isAsset)
                {
                    Deactivate(child.go);
                }
            }
        }

        #endregion

        #region Objects

        internal static void Register(GameObject go)
        {
            gameObjects.Add(go);
        }

        /// <summary>Components (or GameObjects) of the type: live scene objects, or every object incl. inactive and assets.</summary>
        internal static List<Object> Find(Type type, bool includeAssets, bool firstOnly)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in gameObjects)
            {
                if (go.destroyed || (includeAssets ? false : !go.IsLive))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c) && !c.destroyed)
                    {
                        found.Add(c);
                    }
                }
                if (firstOnly && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }

        public static IEnumerable<GameObject> AllGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in gameObjects)
            {
                if (!go.destroyed && go.InScene)
                {
                    list.Add(go);
                }
            }
            return list;
        }

        internal static void QueueDestroy(Object obj, double due)
        {
            destroyQueue.Add(new KeyValuePair<Object, double>(obj, due));
        }

        static void RunDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                destroyQueue.RemoveAll(e =>
                {
                    if (e.Value <= Time.timeValue + Time.Epsilon)
                    {
                        due.Add(e.Key);
                        return true;
                    }
                    return false;
                });
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        /// <summary>Destroys at once: OnDisable, then OnDestroy for awoken behaviours, then detached and gone.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                if (go.IsLive)
                {
                    Deactivate(go);
                }
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        EndComponent(c);
                    }
                }
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                    }
                    gameObjects.Remove(g);
                }
                Transform t = go.transformValue;
                if (t.parentValue != null)
                {
                    t.parentValue.children.Remove(t);
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    CallMessage(b, "OnDisable", null);
                }
                EndComponent(c);
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void EndComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
            }
            if (c is Behaviour b && b.awoken && !c.destroyed)
            {
                CallMessage(b, "OnDestroy", null);
            }
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transformValue.children)
            {
                Collect(child.go, tree);
            }
        }

        #endregion

        #region Scenes

        internal static void QueueSceneLoad(string name, AsyncOperation op)
        {
            sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
        }

        static void RunSceneLoads()
        {
            while (sceneLoads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = sceneLoads[0];
                sceneLoads.RemoveAt(0);
                LoadSceneNow(load.Key);
                if (load.Value != null)
                {
                    load.Value.isDone = true;
                }
            }
        }

        /// <summary>Unloads every scene object not kept by DontDestroyOnLoad, makes `name` the active scene and has the host build it.</summary>
        public static void LoadSceneNow(string name)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transformValue.parentValue == null && !go.isAsset && !go.dontDestroy)
                {
                    DestroyNow(go);
                }
            }
            activeScene = name;
            if (BuildScene != null)
            {
                BuildScene(name);
            }
        }

        /// <summary>Tests: destroys every object, drops coroutines, queues and loaded resources, and resets time and scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (!go.destroyed && go.transformValue.parentValue == null)
                {
                    DestroyNow(go);
                }
            }
            gameObjects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            sceneLoads.Clear();
            Resources.Clear();
            Time.Reset();
            Input.Reset();
            activeScene = "";
            inEndOfFrame = false;
            QuitRequested = false;
        }

        #endregion
    }
}
