// Stand-in for NGUI (outside UI library, not rebuilt): UISlider, a progress bar the user can drag.
public class UISlider : UIProgressBar
{
}
