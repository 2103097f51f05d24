// Stand-in for SIS (Simple IAP System, billing plug-in, not rebuilt): a product's record (only the type is used, as AssetInfo's field).
namespace SIS
{
	public class IAPObject
	{
	}
}
