namespace DRANEVIK
{
	/// <summary>
	/// The customise sub-screen that SessionManager.SubScene selects. The tutorial writes the
	/// raw 1 (customising screen) and 2 (wardrobe screens).
	/// </summary>
	public enum CustomiseScene
	{
		eSelect = 0,
		eCustomising = 1,
		eWardrobe = 2
	}
}
