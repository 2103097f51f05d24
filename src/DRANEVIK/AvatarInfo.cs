/*
 * Turns an avatar asset type into its name by casting the enum to an index into a fixed
 * eleven-entry array; a value outside 0–10 throws IndexOutOfRangeException.
 */
using UnityEngine;

namespace DRANEVIK
{
	public class AvatarInfo
	{
		public string[] AvatarAssetName = { "Face", "Feet", "Hair", "Hands", "Head", "Legs", "Torso", "TorsoLegs", "Spectacles", "FacialHair", "HeadGear" };

		public string GetName (AvatarAssetType assetType)
		{
			return AvatarAssetName [(int)assetType];
		}
	}
}
