using System;
using System.Collections.Generic;

namespace DRANEVIK
{
	/// <summary>
	/// The signed-in user's profile: ProfileData, SettingsData, the inventory and the avatar look of
	/// each slot (keyed by DranevikData.CreateSlotName).
	/// </summary>
	public class DranevikProfile
	{
		public static string PROFILE_BUCKET_NAME = "VME_Profile";
		public static string PROFILE_BUCKET_SLOTS = "VME_Slots";

		public static event Action xpGainedEvent;

		private ProfileData mProfileData = new ProfileData();
		private SettingsData mSettingsData = new SettingsData();
		private InventoryData mInventoryData = new InventoryData();
		private Inventory.Inventory mInventory = new Inventory.Inventory();
		private Dictionary<string, DranevikData> mSlots = new Dictionary<string, DranevikData>();
		private bool mInitialised = false;

		/// <summary>
		/// XP needed to reach the level: 100 per level above the first.
		/// </summary>
		public static int GetRequiredXp(int level)
		{
			return 100 * (level - 1);
		}

		/// <summary>
		/// Gems given for reaching the level.
		/// </summary>
		public static int GetGemReward(int level)
		{
			return 5 * level;
		}

		public ProfileData GetProfileData()
		{
			return mProfileData;
		}

		/// <summary>
		/// Becomes the live profile; the profile counts as initialised from then on.
		/// </summary>
		public void SetProfileData(ProfileData data)
		{
			int oldXp = mProfileData.xp;
			mProfileData = data;
			mInitialised = true;

			if (data.xp != oldXp && xpGainedEvent != null)
			{
				xpGainedEvent();
			}
		}

		public SettingsData GetSettingsData()
		{
			return mSettingsData;
		}

		public void SetSettingsData(SettingsData data)
		{
			mSettingsData = data;
		}

		public InventoryData GetInventoryData()
		{
			return mInventoryData;
		}

		public void SetInventoryData(InventoryData data)
		{
			mInventoryData = data;
		}

		public Inventory.Inventory GetInventory()
		{
			return mInventory;
		}

		public void SetDefaultInventory()
		{
			mInventoryData = new InventoryData();
			mInventory.Set(new List<string>());
		}

		/// <summary>
		/// The look of the active slot, or null when that slot has none.
		/// </summary>
		public DranevikData GetDranevikData(bool bCreate = false)
		{
			DranevikData data = GetDranevikData(mProfileData.activeSlot);
			if (data == null && bCreate)
			{
				CreateDranevikData(mProfileData.activeSlot, Sex.Male, true);
				data = GetDranevikData(mProfileData.activeSlot);
			}
			return data;
		}

		/// <summary>
		/// The look of the given slot, or null for an empty slot.
		/// </summary>
		public DranevikData GetDranevikData(int slot)
		{
			DranevikData data;
			if (mSlots.TryGetValue(DranevikData.CreateSlotName(slot), out data))
			{
				return data;
			}
			return null;
		}

		public void SetDranevikData(DranevikData data, string slotName)
		{
			mSlots[slotName] = data;
		}

		/// <summary>
		/// Puts a new look of the given sex in the slot; with bUsed the slot is also recorded in
		/// usedSlots (one digit per slot after the leading "X").
		/// </summary>
		public void CreateDranevikData(int slot, Sex sex, bool bUsed)
		{
			DranevikData data = new DranevikData();
			data.sex = sex;
			mSlots[DranevikData.CreateSlotName(slot)] = data;

			if (bUsed && mProfileData.usedSlots.IndexOf(slot.ToString(), 1) < 0)
			{
				mProfileData.usedSlots += slot.ToString();
			}
		}

		public int GetXP()
		{
			return mProfileData.xp;
		}

		public int GetLevel()
		{
			return mProfileData.level;
		}

		public int GetActiveSlot()
		{
			return mProfileData.activeSlot;
		}

		public bool Initialised()
		{
			return mInitialised;
		}

		/// <summary>
		/// Saves the profile, the settings and the look of every slot.
		/// </summary>
		public void Save(bool bNewUser, bool notSafe)
		{
			ProfileData.Save(PROFILE_BUCKET_NAME, bNewUser, notSafe);
			SettingsData.Save(PROFILE_BUCKET_NAME);

			foreach (var item in mSlots)
			{
				item.Value.Save(PROFILE_BUCKET_SLOTS, item.Key);
			}
		}

		/// <summary>
		/// True when the daily gem gift has not been claimed today, judged on the given profile
		/// data (the live profile when null).
		/// </summary>
		public bool GiftAvailable(ProfileData data = null)
		{
			if (data == null)
			{
				data = mProfileData;
			}
			return data.lastGemGift != GemGift.TodaysDate();
		}

		/// <summary>
		/// Claims today's gift on freshly loaded data. cb(false) when the load fails or the gift
		/// was already claimed.
		/// </summary>
		public void ClaimGemGift(int amount, Action<bool> cb)
		{
			ProfileData.SecurelyModify(data =>
			{
				if (!GiftAvailable(data))
				{
					cb(false);
					return false;
				}
				data.gems += amount;
				data.lastGemGift = GemGift.TodaysDate();
				return true;
			},
			() => { cb(false); },
			() => { cb(true); });
		}

		public void AddGems(int amount, Action<bool> cb)
		{
			ProfileData.SecurelyModify(data =>
			{
				data.gems += amount;
				return true;
			},
			() => { cb(false); },
			() => { cb(true); });
		}
	}
}
