// Stand-in for NGUI's renderer (outside UI library, not rebuilt): UIScreen prints what the UI would draw, as text.
using System.Text;
using UnityEngine;

public static class UIScreen
{
	// One line per drawn UILabel text and UISprite name, in hierarchy order, indented two spaces per level.
	// Skipped: inactive objects, disabled widgets, widgets of a disabled UIPanel, and widgets whose alpha
	// (multiplied down from parent widgets, as NGUI does) is 0.
	public static string Print()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in Engine.sRoots.ToArray())
		{
			Append(root.transform, 0, 1f, true, sb);
		}
		return sb.ToString();
	}

	static void Append(Transform t, int level, float alpha, bool panelOn, StringBuilder sb)
	{
		GameObject go = t.gameObject;
		if (!go.activeSelf)
		{
			return;
		}
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			panelOn = panel.enabled;
		}
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null)
		{
			alpha *= w.alpha;
			if (panelOn && w.enabled && alpha >= 0.001f)
			{
				UILabel label = w as UILabel;
				UISprite sprite = w as UISprite;
				string line = (label != null) ? label.text : (sprite != null) ? sprite.spriteName : null;
				if (!string.IsNullOrEmpty(line))
				{
					sb.Append(' ', level * 2).Append(line).Append('\n');
				}
			}
		}
		for (int i = 0; i < t.childCount; ++i)
		{
			Append(t.GetChild(i), level + 1, alpha, panelOn, sb);
		}
	}
}
