// Stands in for UnityEngine.Renderer, SpriteRenderer and ParticleSystemRenderer: state only, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        /// <summary>As in Unity, a renderer always answers a material of its own (a blank one at first).</summary>
        public Material material { get; set; } = new Material();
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
