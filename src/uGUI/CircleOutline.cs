using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An outline drawn as copies of the graphic's mesh in m_EffectColor, set around it on a circle of
/// radius m_EffectDistance, under the graphic itself.
/// </summary>
[AddComponentMenu("UI/Effects/Circle Outline")]
public class CircleOutline : uGUI.BaseMeshEffectHelper
{
	public Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
	[SerializeField]
	private float m_EffectDistance = 1f;
	[SerializeField]
	private int m_CircleCount = 8;

	public override void ModifyVertices(List<UIVertex> vList)
	{
		if (!IsActive() || vList == null || vList.Count == 0) { return; }

		var original = new List<UIVertex>(vList);
		vList.Clear();
		for (int i = 0; i < m_CircleCount; i++)
		{
			// Copies at even angles round the circle, e.g. 8 copies every 45 degrees.
			float angle = 2f * Mathf.PI * i / m_CircleCount;
			var offset = new Vector3(Mathf.Cos(angle) * m_EffectDistance, Mathf.Sin(angle) * m_EffectDistance, 0f);
			for (int j = 0, cnt = original.Count; j < cnt; j++)
			{
				var v = original[j];
				Color color = m_EffectColor;
				// The copy keeps the vertex's own transparency on top of the effect colour's.
				color.a *= v.color.a / 255f;
				v.position += offset;
				v.color = color;
				vList.Add(v);
			}
		}
		vList.AddRange(original);
	}
}
