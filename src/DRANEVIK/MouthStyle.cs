/*
 * Mouth shapes: None at 0, nine male at 1 to 9, nine female at 10 to 18; Cupid and Default are
 * male only, SharpLips and Simple female only.
 */
namespace DRANEVIK
{
	public enum MouthStyle
	{
		None,// No Mouth
		Basic_Male,
		BigBottom_Male,
		BigTop_Male,
		BowLips_Male,
		Cupid_Male,
		Default_Male,
		FullLips_Male,
		ThinLips_Male,
		UniLip_Male,
		Basic_Female,
		BigBottom_Female,
		BigTop_Female,
		BowLips_Female,
		FullLips_Female,
		SharpLips_Female,
		Simple_Female,
		ThinLips_Female,
		UniLip_Female
	}
}
