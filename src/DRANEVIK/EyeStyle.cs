/*
 * Eye shapes: None at 0, eight male at 1 to 8, ten female at 9 to 18, the female order differing
 * from the male.
 */
namespace DRANEVIK
{
	public enum EyeStyle
	{
		None,// No eye
		AsianHooded_Male,
		AsianLong_Male,
		AsianRound_Male,
		AsianTriangle_Male,
		Default_Male,
		Downturned_Male,
		Round_Male,
		Upturned_Male,
		Upturned_Female,
		Round_Female,
		Downturned_Female,		
		UpturnedGlamour_Female,
		AsianHooded_Female,
		AsianLong_Female,
		AsianRound_Female,
		Pretty_Female,
		AsianHoodedEmo_Female,
		AsianTriangle_Female
	}
}
