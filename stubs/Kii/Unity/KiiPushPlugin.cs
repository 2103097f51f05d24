// Stand-in for the Kii cloud SDK (the game's server, in-process): the Unity push plug-in.
using System;
using UnityEngine;
using KiiCorp.Cloud.Storage;

namespace KiiCorp.Cloud.Unity
{
	public class KiiPushPlugin : MonoBehaviour
	{
		public delegate void KiiUnregisterPushCallback(Exception e);
		public delegate void KiiPushMessageReceivedCallback(ReceivedMessage message);

		public event KiiPushMessageReceivedCallback OnPushMessageReceived;

		public void UnregisterPush(KiiUnregisterPushCallback callback)
		{
			callback(null);
		}
	}
}
