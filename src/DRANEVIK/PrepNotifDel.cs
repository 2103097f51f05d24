namespace DRANEVIK
{
	/// <summary>
	/// Asks the notifications to prepare for standard (non-tutorial) mode.
	/// </summary>
	public delegate void PrepNotifDel();
}
