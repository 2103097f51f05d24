namespace DRANEVIK
{
	/// <summary>
	/// Raised when notification data is ready to build.
	/// </summary>
	public delegate void BuildNotificationDel();
}
