using System;

namespace DRANEVIK
{
	/// <summary>
	/// The avatar look of one slot, stored as the object CreateSlotName(slot) in the slots bucket.
	/// </summary>
	public class DranevikData
	{
		/// <summary>
		/// Raised when the look of the profile's active slot has loaded (the one the avatar shows).
		/// </summary>
		public static event Action dataLoadedEvent;

		public Sex sex = Sex.None;
		public string dranevikName = string.Empty;
		/// <summary>
		/// The editor's choice per customise sequence (indexed by eCustomiseSequences).
		/// </summary>
		public int[] selection = new int[(int)eCustomiseSequences.Max + 1];

		public DranevikData()
		{
		}

		public DranevikData(DranevikData other)
		{
			sex = other.sex;
			dranevikName = other.dranevikName;
			selection = (int[])other.selection.Clone();
		}

		public static string CreateSlotName(int slot)
		{
			return "VME_OBJ_SLOT_" + slot;
		}

		public static string GetDefaultName(Sex sex, int slot)
		{
			return sex.ToString() + " " + slot;
		}

		/// <summary>
		/// Loads the slot's look into the profile; a slot with no stored look keeps what the
		/// profile has.
		/// </summary>
		public static void Load(string bucket, int slot)
		{
			ExternalData.LoadObjectData(bucket, CreateSlotName(slot), obj =>
			{
				DranevikData data = new DranevikData();
				try
				{
					data.sex = (Sex)ExternalData.GetAsInt(obj, "slot_sex");
					data.dranevikName = ExternalData.GetAsString(obj, "slot_name");
					string[] values = ExternalData.GetAsString(obj, "slot_selection").Split(',');
					for (int i = 0; i < values.Length && i < data.selection.Length; ++i)
					{
						data.selection[i] = int.Parse(values[i]);
					}
				}
				catch (Exception e)
				{
					VLog.error("Error Reading DranevikData: " + e.ToString());
				}
				Dranevik.Instance.GetProfile().SetDranevikData(data, CreateSlotName(slot));
				Loaded(slot);
			},
			() => { Loaded(slot); }, false, false);
		}

		static void Loaded(int slot)
		{
			if (slot == Dranevik.Instance.GetProfile().GetActiveSlot() && dataLoadedEvent != null)
			{
				dataLoadedEvent();
			}
		}

		public void Save(string bucket, string slotName)
		{
			ExternalData.SaveObjectData(bucket, slotName, Write, null, false);
		}

		/// <summary>
		/// The look as the slot's object stores it (also the live wallpaper's model).
		/// </summary>
		public void Write(SerialisedData obj)
		{
			obj["slot_sex"] = (int)sex;
			obj["slot_name"] = dranevikName;
			obj["slot_selection"] = string.Join(",", selection);
		}
	}
}
