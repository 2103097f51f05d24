namespace DRANEVIK
{
	/// <summary>
	/// buttonName is the button the tutorial highlights; the others are greyed out.
	/// </summary>
	public delegate void GreyOutButtonDel(string buttonName);
}
