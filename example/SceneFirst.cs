// The first scene: the managers, the native message receiver, ExternalData with its Kii
// behaviour, and First, which asks for storage and starts the session.
using DRANEVIK;
using KiiCorp.Cloud.Unity;
using UnityEngine;

public static partial class Scenes
{
	public static void BuildFirst()
	{
		// Manager finds or adds its sub-managers on its own object, which is also the UI root;
		// the panel's "Camera" child is there before Manager wakes.
		GameObject manager = new GameObject("Manager");
		GameObject uiCamera = new GameObject("Camera");
		uiCamera.transform.parent = manager.transform;
		uiCamera.AddComponent<Camera>();
		manager.AddComponent<UIPanel>();
		manager.AddComponent<Manager>();
		manager.AddComponent<BackButtonManager>();

		// Android's native messages address this object by name.
		new GameObject("MessageReceiver").AddComponent<MessageReceiver>();

		// ExternalData wakes only once its Kii behaviour (a child, kept across scene loads with
		// it) is set; the AccountManager it signs in with sits beside it.
		GameObject external = new GameObject("ExternalData");
		external.SetActive(false);
		GameObject kii = new GameObject("KiiInitialize");
		kii.transform.parent = external.transform;
		kii.SetActive(false);
		KiiInitializeBehaviour kiiBehaviour = kii.AddComponent<KiiInitializeBehaviour>();
		kiiBehaviour.AppID = "dranevik";
		kiiBehaviour.AppKey = "dranevik";
		kiiBehaviour.Site = KiiCorp.Cloud.Storage.Kii.Site.US;
		external.AddComponent<AccountManager>();
		external.AddComponent<ExternalData>().kiiBehaviour = kiiBehaviour;
		external.SetActive(true);

		new GameObject("First").AddComponent<First>();
	}
}
