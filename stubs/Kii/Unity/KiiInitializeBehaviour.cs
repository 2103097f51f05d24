// Stand-in for the Kii cloud SDK (the game's server, in-process): the Unity component that initialises Kii.
using UnityEngine;
using KiiCorp.Cloud.Storage;

namespace KiiCorp.Cloud.Unity
{
	/// <summary>
	/// Initialises Kii from its inspector fields when its GameObject becomes active.
	/// </summary>
	public class KiiInitializeBehaviour : MonoBehaviour
	{
		public string AppID;
		public string AppKey;
		public Kii.Site Site;

		public void Awake()
		{
			Kii.Initialize(AppID, AppKey, Site);
		}
	}
}
