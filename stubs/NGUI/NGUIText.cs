// Stand-in for NGUI (outside UI library, not rebuilt): NGUIText, here only its Alignment enum.
public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}
}
