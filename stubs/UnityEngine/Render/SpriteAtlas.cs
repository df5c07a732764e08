// Stands in for UnityEngine.U2D.SpriteAtlas: answers every sprite name with a blank sprite of that name.
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        /// <summary>A blank placeholder atlas.</summary>
        public SpriteAtlas()
        {
        }

        public Sprite GetSprite(string name)
        {
            Sprite sprite = new Sprite();
            sprite.name = name;
            return sprite;
        }
    }
}
