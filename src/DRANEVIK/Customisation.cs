using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// The customisation scene (state eCustomise). Entering the state sets the editor up on the
	/// screen that SessionManager.SubScene asks for; leaving it tears the editor down.
	/// </summary>
	public class Customisation : Scene
	{
		private Customising mCustomising;
		private bool mSetUp = false;

		private void Awake()
		{
			mCustomising = GetComponent<Customising>();
		}

		/// <summary>
		/// The wardrobe sub-scene starts on the wardrobe; eSelect and the customising sub-scene
		/// start on the face screens.
		/// </summary>
		public static eCustomiseSequences StartSequence(int subScene)
		{
			if (subScene == (int)CustomiseScene.eWardrobe)
			{
				return eCustomiseSequences.WardrobeButtons;
			}
			return eCustomiseSequences.Chin;
		}

		public override void OnStateChange(AppState prevState, AppState newState)
		{
			if (newState == AppState.eCustomise && !mSetUp)
			{
				mSetUp = true;
				mCustomising.SetUp((int)StartSequence(Manager.Instance.sessionMan.SubScene));
			}
		}

		public override void OnLeaveState(AppState prevState)
		{
			if (prevState == AppState.eCustomise && mSetUp)
			{
				mSetUp = false;
				mCustomising.Terminate();
			}
		}
	}
}
