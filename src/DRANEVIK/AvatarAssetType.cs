/*
 * Avatar body-part slots; Total equals 11, the count of parts before it.
 */
namespace DRANEVIK
{
	public enum AvatarAssetType
	{
		Face = 0,
		Feet,
		Hair,
		Hands,
		Head,
		Legs,
		Torso,
		TorsoLegs,
		Spectacles,
		FacialHair,
		HeadGear,
		Total
	}
}
