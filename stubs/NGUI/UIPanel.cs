// Stand-in for NGUI (outside UI library, not rebuilt): UIPanel, which draws the widgets below it while enabled.
public class UIPanel : UIRect
{
	public int depth;
}
