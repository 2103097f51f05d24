namespace DRANEVIK
{
	/// <summary>
	/// Raised by MessageReceiver when the device grants a permission.
	/// </summary>
	public delegate void GotPermission();
}
