// Stand-in for NGUI (outside UI library, not rebuilt): UILabel, a text widget.
public class UILabel : UIWidget
{
	public string text = "";
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
}
