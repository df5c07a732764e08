/*
 * Base for UI mesh effects that lets subclasses edit a graphic's vertices as a flat triangle list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace uGUI
{


  public abstract class BaseMeshEffectHelper : BaseMeshEffect
  {
    /// <summary>
    /// Vertices modification.
    /// </summary>
    /// <param name="list">List.</param>
    public abstract void ModifyVertices(List<UIVertex> list);

        /// <summary>
        /// vertivesにアクセスする入力インターフェース
        /// </summary>
        /// <param name="vh"></param>
    public override void ModifyMesh(VertexHelper vh)
    {
      if (!IsActive())
      {
        return;
      }

      // The stream holds three vertices per triangle, so shared quad corners appear twice, and the
      // list written back is read in threes.
      var list = new List<UIVertex>();
      vh.GetUIVertexStream(list);

      ModifyVertices(list);

      vh.Clear();
      vh.AddUIVertexTriangleStream(list);
    }
  }
}
