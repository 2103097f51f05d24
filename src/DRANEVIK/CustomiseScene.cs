namespace DRANEVIK
{
	/// <summary>
	/// The customise sub-screen that SessionManager.SubScene selects.
	/// </summary>
	public enum CustomiseScene
	{
		eSelect = 0,
		eCustomising = 1,
		eWardrobe = 2
	}
}
