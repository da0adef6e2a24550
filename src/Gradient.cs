/*
 * Recolours a UI graphic's mesh vertically each time it is rebuilt, blending from bottomColor at
 * its lowest vertex to topColor at its highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect {

	public Color32 topColor = Color.white;
	public Color32 bottomColor = Color.black;

	public override void ModifyMesh (VertexHelper helper) {
		if (!IsActive () || helper.currentVertCount == 0) {
			return;
		}

		List<UIVertex> vertices = new List<UIVertex> ();
		helper.GetUIVertexStream (vertices);

		// Finds the vertical extent of the mesh so each vertex's height can become a 0 to 1
		// fraction.
		float bottomY = vertices [0].position.y;
		float topY = vertices [0].position.y;
		for (int i = 1; i < vertices.Count; i++) {
			float y = vertices [i].position.y;
			if (y > topY) {
				topY = y;
			} else if (y < bottomY) {
				bottomY = y;
			}
		}

		float height = topY - bottomY;
		UIVertex vertex = new UIVertex ();
		for (int i = 0; i < helper.currentVertCount; i++) {
			helper.PopulateUIVertex (ref vertex, i);
			// A vertex halfway between bottom and top gets the colour midway between the two,
			// since Color32.Lerp clamps t to 0..1.
			vertex.color = Color32.Lerp (bottomColor, topColor, (vertex.position.y - bottomY) / height);
			helper.SetUIVertex (vertex, i);
		}
	}

}
