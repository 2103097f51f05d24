namespace DRANEVIK
{
	/// <summary>
	/// The customisation scene (state eCustomise). Entering the state sets the editor up on the
	/// screen that SessionManager.SubScene asks for; leaving it tears the editor down.
	/// </summary>
	public class Customisation : Scene
	{
		private Customising mCustomising;

		private void Awake()
		{
			mCustomising = GetComponent<Customising>();
		}

		public override void OnStateChange(AppState prevState, AppState newState)
		{
			// The wardrobe sub-scene starts on the wardrobe; the others on the face screens.
			if (newState == AppState.eCustomise)
			{
				bool wardrobe = Manager.Instance.sessionMan.SubScene == (int)CustomiseScene.eWardrobe;
				mCustomising.SetUp((int)(wardrobe ? eCustomiseSequences.WardrobeButtons : eCustomiseSequences.Chin));
			}
		}

		public override void OnLeaveState(AppState prevState)
		{
			if (prevState == AppState.eCustomise)
			{
				mCustomising.Terminate();
				// The editor's screen states (Customise_*) end with it.
				Manager.Instance.uiMan.mUIState = UIManager.eState.eNone;
			}
		}
	}
}
