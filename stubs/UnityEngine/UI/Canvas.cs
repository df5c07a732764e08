// Stands in for UnityEngine.Canvas and UnityEngine.CanvasGroup.
namespace UnityEngine
{
    /// <summary>The root of a UI tree; its graphics answer EventSystem.RaycastAll as a screen-space overlay.</summary>
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float m_Alpha = 1f;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
    }
}
