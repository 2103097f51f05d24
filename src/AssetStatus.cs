/// <summary>
/// The state of an asset record (AssetInfo.status); only the type is used.
/// </summary>
public enum AssetStatus
{
	None
}
