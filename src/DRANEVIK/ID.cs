namespace DRANEVIK.Serialize
{
	/// <summary>
	/// The key type of DatabaseTable; only the type is used.
	/// </summary>
	public struct ID
	{
	}
}
