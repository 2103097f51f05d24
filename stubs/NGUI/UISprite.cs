// Stand-in for NGUI (outside UI library, not rebuilt): UISprite, a widget showing a named atlas sprite.
public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}
