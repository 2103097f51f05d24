// Stand-in for NGUI (outside UI library, not rebuilt): UITexture, a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
