namespace DRANEVIK
{
	/// <summary>
	/// Facebook state shared across the app.
	/// </summary>
	public static class FBManager
	{
		/// <summary>
		/// Whether the last feed post came back with a post id.
		/// </summary>
		public static bool SucsessfulfbPost = false;
	}
}
