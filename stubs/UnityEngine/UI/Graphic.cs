// Stands in for UnityEngine.UI.Graphic and MaskableGraphic: the colored rectangle every visible UI element is.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// Unity rebuilds a changed mesh before drawing the frame. Nothing is drawn here, so an active
        /// graphic builds its mesh at once and hands it to the mesh effects on its object, then drops it.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            VertexHelper vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponentsInChildren<BaseMeshEffect>(true))
            {
                if (effect.gameObject == gameObject)
                {
                    effect.ModifyMesh(vh);
                }
            }
        }

        /// <summary>One quad covering the rect (centred on the pivot) in the graphic's color.</summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Vector2 size = rectTransform != null ? rectTransform.sizeDelta : Vector2.zero;
            float x = size.x / 2f;
            float y = size.y / 2f;
            Color32 c = color;
            UIVertex bottomLeft = new UIVertex { position = new Vector3(-x, -y, 0f), color = c };
            UIVertex topLeft = new UIVertex { position = new Vector3(-x, y, 0f), color = c };
            UIVertex topRight = new UIVertex { position = new Vector3(x, y, 0f), color = c };
            UIVertex bottomRight = new UIVertex { position = new Vector3(x, -y, 0f), color = c };
            vh.AddUIVertexTriangleStream(new List<UIVertex> { bottomLeft, topLeft, topRight, topRight, bottomRight, bottomLeft });
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
