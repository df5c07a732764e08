// Stands in for UnityEngine.UI.Selectable, the base of the interactive controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        // In Unity a press only selects the control and changes its look; nothing is drawn here.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }
    }
}
