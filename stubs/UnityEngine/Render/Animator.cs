// Stands in for UnityEngine.Animator, AnimatorStateInfo and RuntimeAnimatorController: records the state played and its time.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        /// <summary>A blank placeholder controller.</summary>
        public RuntimeAnimatorController()
        {
        }
    }

    public struct AnimatorStateInfo
    {
        internal int fullPath;
        internal float time;

        public int fullPathHash
        {
            get { return fullPath; }
        }

        public float normalizedTime
        {
            get { return time; }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Seconds one pass of a state takes at speed 1: no clips are here, so every state lasts one second.</summary>
        const float StateLength = 1f;

        class LayerState
        {
            public int fullPath;
            public int shortName;
            public float normalizedTime;
            public float since;
        }

        Dictionary<int, LayerState> layers = new Dictionary<int, LayerState>();
        float speedValue = 1f;
        RuntimeAnimatorController controller;

        public static int StringToHash(string name)
        {
            return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name));
        }

        public float speed
        {
            get { return speedValue; }
            set
            {
                foreach (LayerState state in layers.Values)
                {
                    Settle(state);
                }
                speedValue = value;
            }
        }

        /// <summary>Assigning a controller starts it over from its default state.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                layers.Clear();
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int dot = stateName.LastIndexOf('.');
            int shortName = StringToHash(dot >= 0 ? stateName.Substring(dot + 1) : stateName);
            int fullPath = StringToHash(dot >= 0 ? stateName : LayerName(layer) + "." + stateName);
            Enter(layer, fullPath, shortName, normalizedTime);
        }

        /// <summary>The hash may be a full path hash or a short name hash of a state played before on the layer.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            LayerState current = State(layer);
            if (current.fullPath == stateNameHash || current.shortName == stateNameHash)
            {
                Enter(layer, current.fullPath, current.shortName, normalizedTime);
            }
            else
            {
                // Any hash is entered here, even one the controller lacks; Unity warns and keeps
                // its current state.
                Enter(layer, stateNameHash, stateNameHash, normalizedTime);
            }
        }

        /// <summary>
        /// Play shows here at once; Unity reports the new state only after the animator's next
        /// update.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            LayerState state = State(layerIndex);
            Settle(state);
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.fullPath = state.fullPath;
            info.time = state.normalizedTime;
            return info;
        }

        void Enter(int layer, int fullPath, int shortName, float normalizedTime)
        {
            LayerState state = State(layer);
            Settle(state);
            bool same = state.fullPath == fullPath;
            state.fullPath = fullPath;
            state.shortName = shortName;
            if (!float.IsNegativeInfinity(normalizedTime))
            {
                state.normalizedTime = normalizedTime;
            }
            else if (!same)
            {
                state.normalizedTime = 0f;
            }
        }

        LayerState State(int layer)
        {
            if (layer < 0)
            {
                layer = 0;
            }
            LayerState state;
            if (!layers.TryGetValue(layer, out state))
            {
                state = new LayerState();
                state.since = Time.time;
                layers[layer] = state;
            }
            return state;
        }

        /// <summary>Brings the layer's normalized time up to now.</summary>
        void Settle(LayerState state)
        {
            float now = Time.time;
            state.normalizedTime += (now - state.since) * speedValue / StateLength;
            state.since = now;
        }

        static string LayerName(int layer)
        {
            return layer <= 0 ? "Base Layer" : "Layer " + layer;
        }
    }
}
