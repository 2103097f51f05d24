using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The hub of the app's managers. It lives on the first scene's "Manager" object, survives
	/// scene loads and finds (or adds) each sub-manager on its own GameObject.
	/// </summary>
	public class Manager : SingletonComponent<Manager>
	{
		public UIManager uiMan;
		public SessionManager sessionMan;
		public LoadingManager loadingMan;
		public SceneManager sceneMan;
		public AudioManager audioMan;
		public CameraManager camManager;
		public GyroManager gyroMan;

		protected override void Awake()
		{
			base.Awake();
			DontDestroyOnLoad(gameObject);

			uiMan = gameObject.AddMissingComponent<UIManager>();
			sessionMan = gameObject.AddMissingComponent<SessionManager>();
			loadingMan = gameObject.AddMissingComponent<LoadingManager>();
			sceneMan = gameObject.AddMissingComponent<SceneManager>();
			audioMan = gameObject.AddMissingComponent<AudioManager>();
			camManager = gameObject.AddMissingComponent<CameraManager>();
			gyroMan = gameObject.AddMissingComponent<GyroManager>();
		}
	}
}
