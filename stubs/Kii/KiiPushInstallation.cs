// Stand-in for the Kii cloud SDK (the game's server, in-process): push installations.
namespace KiiCorp.Cloud.Storage
{
	public class KiiPushInstallation
	{
		public enum DeviceType
		{
			IOS,
		}

		public void Uninstall(string deviceId, DeviceType type, KiiPushInstallationCallback callback)
		{
			callback(null);
		}
	}

	/// <summary>
	/// A push message as the device receives it.
	/// </summary>
	public class ReceivedMessage
	{
	}
}
