namespace DRANEVIK
{
	/// <summary>
	/// The inventory's record; only carried around a profile reset.
	/// </summary>
	public class InventoryData
	{
	}
}
