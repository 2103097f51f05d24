namespace DRANEVIK
{
	/// <summary>
	/// The numbers are set explicitly, so the values stay fixed if members are added.
	/// </summary>
	public enum SlapDirection
	{
		Right = 0,// Slap from Female direction
		Left = 1  // Slap from Male direction
	}
}
