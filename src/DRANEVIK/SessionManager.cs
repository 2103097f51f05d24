using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Holds the app state. The current scene leaves the old state; a requested state that needs
	/// another scene loads it, and the new scene is told of the change once it has started;
	/// otherwise the current scene enters the new state at once.
	/// </summary>
	public class SessionManager : MonoBehaviour
	{
		private AppState mState = AppState.eNoState;
		private AppState mPrevState = AppState.eNoState;

		private Scene mScene;
		private bool mSceneLoading;
		private Scene mEnteringScene;
		private int mEnterFrame;

		public AppState RequestState
		{
			get { return mState; }
			set { ChangeState(value); }
		}

		/// <summary>
		/// The customise sub-screen (CustomiseScene) to open.
		/// </summary>
		public int SubScene { get; set; }

		public static SceneType SceneFor(AppState state)
		{
			switch (state)
			{
				case AppState.eAuthenticate:
				case AppState.eAuthenticate_SignIn:
				case AppState.eAuthenticate_SignUp:
				case AppState.eAuthenticate_PickADranevik:
				case AppState.eAuthenticate_SocialNewAccount:
				case AppState.eAuthenticate_ChangePassword:
				case AppState.eAuthenticate_ResetPassword:
					return SceneType.Authentication;
				case AppState.eHome:
					return SceneType.Interaction;
				case AppState.eCustomise:
					return SceneType.Customisation;
				case AppState.eWallpaper:
					return SceneType.Wallpaper;
				default:
					return SceneType.None;
			}
		}

		private void ChangeState(AppState newState)
		{
			VLog.log("SessionManager - State: {0} -> {1}", mState, newState);
			// A scene that is still loading has not entered its state yet: it will hear of the
			// newest one, coming from the state before the load.
			bool entering = mSceneLoading || mEnteringScene != null;
			if (!entering)
			{
				mPrevState = mState;
			}
			mState = newState;

			SceneType sceneType = SceneFor(newState);
			SceneManager sceneMan = Manager.Instance.sceneMan;
			if (!entering && mScene != null)
			{
				mScene.OnLeaveState(mPrevState);
			}
			if (sceneType != SceneType.None && sceneType != sceneMan.Scene)
			{
				mSceneLoading = true;
				mEnteringScene = null;
				sceneMan.Load(sceneType);
			}
			else if (!entering && mScene != null)
			{
				mScene.OnStateChange(mPrevState, mState);
			}
		}

		public void RegisterScene(Scene scene)
		{
			mScene = scene;
			if (mSceneLoading)
			{
				mSceneLoading = false;
				mEnteringScene = scene;
				mEnterFrame = Time.frameCount;
			}
		}

		private void Update()
		{
			// The new scene hears of the state two frames after it registered, so its Awake and
			// Start have run; then the loading doors open.
			if (mEnteringScene != null && Time.frameCount >= mEnterFrame + 2)
			{
				Scene scene = mEnteringScene;
				mEnteringScene = null;
				scene.OnStateChange(mPrevState, mState);
				Manager.Instance.uiMan.OpenDoors();
			}
		}
	}
}
