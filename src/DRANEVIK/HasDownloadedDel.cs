namespace DRANEVIK
{
	/// <summary>
	/// Raised when a notification download (or the tutorial) has finished.
	/// </summary>
	public delegate void HasDownloadedDel();
}
