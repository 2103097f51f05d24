namespace DRANEVIK
{
	/// <summary>
	/// Dranevik is 0 and is the default door.
	/// </summary>
	public enum LoadingDoorType
	{
		Dranevik = 0,
		Blank
	}
}
