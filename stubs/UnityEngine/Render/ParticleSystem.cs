// Stands in for UnityEngine.ParticleSystem: remembers whether it was played or stopped; no particles are simulated.
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public sealed class ParticleSystem : Component
    {
        bool playing;

        /// <summary>Stopped until Play: without the prefab's settings nothing says it plays on awake or when a burst ends.</summary>
        public bool isStopped
        {
            get { return !playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
