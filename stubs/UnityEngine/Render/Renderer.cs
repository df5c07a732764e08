// Stands in for UnityEngine.Renderer, SpriteRenderer and ParticleSystemRenderer: state only, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        Material instance;

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                instance = null;
            }
        }

        /// <summary>Like Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null && shared != null)
                {
                    instance = new Material(shared);
                    instance.name = shared.name + " (Instance)";
                    shared = instance;
                }
                return instance;
            }
            set
            {
                shared = value;
                instance = value;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }
}
