// Stands in for UnityEngine.Material: holds its main texture.
namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>A blank placeholder material.</summary>
        public Material()
        {
        }

        public Texture mainTexture { get; set; }
    }
}
