// Stand-in for the Kii cloud SDK (the game's server, in-process): push installations.
using System;

namespace KiiCorp.Cloud.Storage
{
	public class KiiPushInstallation
	{
		public enum DeviceType
		{
			IOS,
			ANDROID,
		}

		internal KiiPushInstallation()
		{
		}

		public void Uninstall(string deviceId, DeviceType type, KiiPushInstallationCallback callback)
		{
			try
			{
				KiiServer.Connect();
			}
			catch (Exception e)
			{
				callback(e);
				return;
			}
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
