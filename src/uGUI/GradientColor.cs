/*
 * A UI mesh effect that tints a Graphic's vertices with a vertical, horizontal or combined color
 * gradient, multiplied into each vertex's existing color. ModifyVertices decides whether the
 * gradient spans the whole mesh or each 6-vertex quad. SetVertexColor computes the bounds and the
 * colors, and Refresh forces a mesh rebuild after settings change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace uGUI
{
	[AddComponentMenu("UI/Effects/Gradient Color")]
	[RequireComponent(typeof(Graphic))]
	public class GradientColor : BaseMeshEffectHelper
	{
		public enum DIRECTION
		{
			Vertical,
			Horizontal,
			Both
		}

		public DIRECTION direction = DIRECTION.Both;
		public Color colorTop = Color.white;
		public Color colorBottom = Color.black;
		public Color colorLeft = Color.red;
		public Color colorRight = Color.blue;
		public bool individual = false;
		public bool overrideAlpha = false;

		private Graphic _graphic;

        public override void ModifyVertices(List<UIVertex> vList)
        {
            // Vertices arrive as two triangles per quad, six per quad; a list whose count is not a
            // multiple of 6 is left untouched.
            if (!IsActive() || vList == null || vList.Count == 0 || (vList.Count % 6) != 0) { return; }

            if (!individual) { SetVertexColor(vList); }
            else
            {
                // With individual set, each quad, such as each text glyph, is measured on its own
                // and gets the full gradient. GetRange returns a new list holding copies of the
                // vertex structs, so the results are copied back.
                for (int i = 0, cnt = vList.Count; i < cnt; i += 6)
                {
                    var list = SetVertexColor(vList.GetRange(i, 6));

                    vList[i] = list[0];
                    vList[i + 1] = list[1];
                    vList[i + 2] = list[2];
                    vList[i + 3] = list[3];
                    vList[i + 4] = list[4];
                    vList[i + 5] = list[5];
                }
            }
        }

        private List<UIVertex> SetVertexColor(List<UIVertex> vList)
        {
			// 領域チェック
			var maxX = vList[0].position.x;
			var maxY = vList[0].position.y;
			var minX = vList[0].position.x;
			var minY = vList[0].position.y;
            foreach (var row in vList)
            {
				maxX = Mathf.Max(maxX, row.position.x);
				maxY = Mathf.Max(maxY, row.position.y);
				minX = Mathf.Min(minX, row.position.x);
				minY = Mathf.Min(minY, row.position.y);
            }
			var xLen = maxX - minX;
			var yLen = maxY - minY;

			// カラー変更
            var v = vList[0];
			for (var i = 0; i < vList.Count; i++)
			{
            	v = vList[i];

				var alpha = v.color.a;
				Color sourceColor = v.color;
                // The lerp factor is the vertex's fraction of the box: with minY 0 and yLen 20, y
                // = 5 gives 0.25, a quarter of the way from colorBottom to colorTop.
                var colVertical = Color.Lerp(colorBottom, colorTop, (v.position.y - minY) / yLen);
                var colHorizontal = Color.Lerp(colorLeft, colorRight, (v.position.x - minX) / xLen);

				// 掛け合わせ
                switch (direction)
                {
                    case DIRECTION.Both:
                        v.color = sourceColor * colVertical * colHorizontal;
                    	break;
                    case DIRECTION.Vertical:
                        v.color = sourceColor * colVertical;
                    	break;
                    case DIRECTION.Horizontal:
                        v.color = sourceColor * colHorizontal;
                    	break;
                }

				// Unless overrideAlpha is set, the original alpha is restored, so the gradient
				// changes only the RGB channels.
				if (!overrideAlpha) { v.color.a = alpha; }

                vList[i] = v;
            }

            return vList;
        }

		public void Refresh()
		{
			if(_graphic == null) _graphic = GetComponent<Graphic>();
			if(_graphic != null) _graphic.SetVerticesDirty();
		}
	}
}
