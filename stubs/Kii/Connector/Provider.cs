// Stand-in for the Kii cloud SDK (the game's server, in-process): social network providers.
namespace KiiCorp.Cloud.Storage.Connector
{
	public enum Provider
	{
		FACEBOOK,
		KII,
	}
}
