// Stand-in for NGUI (outside UI library, not rebuilt): UIWidget, a drawn rectangle with colour and size.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;
	public int depth;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public void MakePixelPerfect()
	{
	}
}
