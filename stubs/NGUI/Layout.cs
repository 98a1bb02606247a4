// Stand-in for the NGUI widget library: the layouts that place a UI object's children (grid, table).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays its active children out in cells, left to right and top down, maxPerLine to a row (0: one
/// row), sorted by name when sorting is Alphabetic.
/// </summary>
public class UIGrid : MonoBehaviour {
	public enum Sorting { None, Alphabetic }

	public Sorting sorting = Sorting.None;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	public void Reposition () {
		List<Transform> cells = new List<Transform>();
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf) cells.Add(child);
		}
		if (sorting == Sorting.Alphabetic) cells.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < cells.Count; i++) {
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			cells[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, cells[i].localPosition.z);
		}
	}
}

/// <summary>
/// Stacks its active children top down in one column, each as tall as its active widgets reach,
/// so a section that opens or closes moves the ones below it.
/// </summary>
public class UITable : MonoBehaviour {
	public Vector2 padding = Vector2.zero;

	public void Reposition () {
		float y = 0f;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf) continue;

			// top and bottom edges of the child's widgets, in the table's space, from the child's origin
			float top = 0f, bottom = 0f;
			foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>()) {
				float centre = transform.InverseTransformPoint(w.transform.position).y - child.localPosition.y;
				float half = w.height * 0.5f * w.transform.lossyScale.y / transform.lossyScale.y;
				top = Mathf.Max(top, centre + half);
				bottom = Mathf.Min(bottom, centre - half);
			}
			child.localPosition = new Vector3(padding.x, y - padding.y - top, child.localPosition.z);
			y -= top - bottom + padding.y * 2f;
		}
	}
}
