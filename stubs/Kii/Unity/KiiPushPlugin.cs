// Stand-in for the Kii cloud SDK (the game's server, in-process): the Unity push plug-in.
using System;
using UnityEngine;
using KiiCorp.Cloud.Storage;

namespace KiiCorp.Cloud.Unity
{
	public class KiiPushPlugin : MonoBehaviour
	{
		public delegate void KiiUnregisterPushCallback(Exception e);

		public event Action<ReceivedMessage> OnPushMessageReceived;

		public void UnregisterPush(KiiUnregisterPushCallback callback)
		{
			callback(null);
		}
	}
}
