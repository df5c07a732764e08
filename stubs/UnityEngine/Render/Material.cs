// Stands in for UnityEngine.Material: holds its main texture.
namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>A blank placeholder material.</summary>
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
    }
}
