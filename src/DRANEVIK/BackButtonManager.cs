using System;
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// Shares out the Android back button: an open help dialogue is closed first, then a
	/// registered custom action runs; a screen may take a press once per frame.
	/// </summary>
	public class BackButtonManager : SingletonComponent<BackButtonManager>
	{
		private Help mHelp;
		private Action mCustomFunction;
		private int mDoneFrame = -1;

		private void Update()
		{
			if (!Input.GetKeyUp(KeyCode.Escape) || mDoneFrame == Time.frameCount)
			{
				return;
			}

			if (mHelp != null)
			{
				mDoneFrame = Time.frameCount;
				mHelp.CloseHelp();
			}
			else if (mCustomFunction != null)
			{
				mDoneFrame = Time.frameCount;
				Action f = mCustomFunction;
				mCustomFunction = null;
				f();
			}
		}

		/// <summary>
		/// True when the caller may handle this frame's back press (then it is taken).
		/// </summary>
		public bool DoneThisFrame()
		{
			if (mHelp != null || mDoneFrame == Time.frameCount)
			{
				return false;
			}
			mDoneFrame = Time.frameCount;
			return true;
		}

		/// <summary>
		/// Runs f on the next back press.
		/// </summary>
		public void CustomFunction(Action f)
		{
			mCustomFunction = f;
		}

		public void HelpDialogue(Help help, bool open)
		{
			if (open)
			{
				mHelp = help;
			}
			else
			{
				// One help is open at a time: any help closing (e.g. a page of the welcome chain,
				// opened by the help button) ends it.
				mHelp = null;
			}
		}
	}
}
