// Stand-in for NGUI (outside UI library, not rebuilt): UIGrid, which lays its children out in cells, ordered by name.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	// Children sorted by name, each placed in the next cell (x to the right, y downwards); z is kept.
	public void Reposition()
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform t in transform)
		{
			list.Add(t);
		}
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * i, 0f, t.localPosition.z) :
				new Vector3(0f, -cellHeight * i, t.localPosition.z);
		}
	}
}
