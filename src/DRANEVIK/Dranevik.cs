using UnityEngine;
using System;
using System.Collections;

namespace DRANEVIK
{
	/// <summary>
	/// The avatar object (the GameObject named "Dranevik"). It keeps the profile of the signed-in
	/// user and the help settings, and lives across scene loads.
	/// </summary>
	public class Dranevik : MonoBehaviour
	{
		private static Dranevik mInstance = null;
		public static Dranevik Instance
		{
			get { return mInstance; }
		}

		/// <summary>
		/// Raised by Init once the avatar of the active slot has been rebuilt.
		/// </summary>
		public static event Action finishedLoadingEquippedAssetsEvent;

		private DranevikProfile mProfile = new DranevikProfile();
		private DranevikSettings mSettings = new DranevikSettings();

		void Awake()
		{
			mInstance = this;
			DontDestroyOnLoad(gameObject);
		}

		public DranevikProfile GetProfile()
		{
			return mProfile;
		}

		public DranevikSettings GetSettings()
		{
			return mSettings;
		}

		public DranevikAnimation GetAnim()
		{
			return GetComponent<DranevikAnimation>();
		}

		/// <summary>
		/// Rebuilds the avatar for the active slot. The look is the slot's DranevikData; there are
		/// no assets to fetch, so the equipped assets count as loaded at once.
		/// </summary>
		public void Init(Sex sex)
		{
			VLog.log("Dranevik - Init: {0}, slot {1}", sex, mProfile.GetActiveSlot());

			if (finishedLoadingEquippedAssetsEvent != null)
			{
				finishedLoadingEquippedAssetsEvent();
			}
		}

		/// <summary>
		/// Resets the avatar and the profile; callers put back what they want to keep.
		/// </summary>
		public void Shutdown()
		{
			mProfile = new DranevikProfile();
		}

		/// <summary>
		/// Checks that the slot's equipped assets can be had; a slot with no data cannot be
		/// switched to.
		/// </summary>
		public IEnumerator CheckEquippedAssets(int slot, Action<bool> cb)
		{
			yield return null;

			cb(mProfile.GetDranevikData(slot) != null);
		}
	}
}
