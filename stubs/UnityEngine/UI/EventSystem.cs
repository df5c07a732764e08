// Stands in for UnityEngine.EventSystems.EventSystem: the current event system and its UI raycast.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        /// <summary>The first enabled event system, as in Unity; null when the scene holds none.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[0] : null;
            }
            set
            {
                systems.Remove(value);
                systems.Insert(0, value);
            }
        }

        private void OnEnable()
        {
            systems.Add(this);
        }

        private void OnDisable()
        {
            systems.Remove(this);
        }

        /// <summary>
        /// Every active graphic under an active Canvas whose rect holds the pointer's screen position.
        /// Each canvas is taken as a screen-space overlay carrying its graphic raycaster: rect units are
        /// screen pixels.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Graphic graphic in FindObjectsOfType<Graphic>())
            {
                if (graphic.IsActive() && UnderCanvas(graphic.transform) && Contains(graphic.rectTransform, eventData.position))
                {
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject, screenPosition = eventData.position });
                }
            }
        }

        private static bool UnderCanvas(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.enabled)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool Contains(RectTransform rect, Vector2 screenPoint)
        {
            Vector2 local;
            if (rect == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, screenPoint, null, out local))
            {
                return false;
            }
            Vector2 half = rect.sizeDelta / 2f;
            return new Rect(-half, rect.sizeDelta).Contains(local);
        }
    }
}
