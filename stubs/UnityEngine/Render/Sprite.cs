// Stands in for UnityEngine.Sprite: a named image region with no pixels behind it.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Rect spriteRect = new Rect(0f, 0f, 100f, 100f);

        /// <summary>A blank placeholder sprite: 100 x 100 pixels, one unit at Unity's default 100 pixels per unit.</summary>
        public Sprite()
        {
        }

        public Rect rect
        {
            get { return spriteRect; }
        }
    }
}
