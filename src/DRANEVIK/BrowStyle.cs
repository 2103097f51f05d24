/*
 * Eyebrow shapes with None at 0, ten male styles at 1 to 10 and ten female styles at 11 to 20.
 */
namespace DRANEVIK
{
	public enum BrowStyle
	{
		None,// No brow
		Arched_Male,
		ArchedThin_Male,
		Default_Male,
		Heavy_Male,
		Rounded_Male,
		RoundedThin_Male,
		Short_Male,
		ShortThin_Male,
		Thick_Male,
		Thin_Male,
		ArchedThick_Female,
		ArchedThin_Female,
		ExoticThick_Female,
		Heavy_Female,
		RoundedThick_Female,
		RoundedThin_Female,
		Short_Female,
		ShortThin_Female,
		StraightThick_Female,
		StraightThin_Female
	}
}
