/*
 * Ear shapes: None at 0, male at 1 to 4, female at 5 to 8.
 */
namespace DRANEVIK
{
	public enum EarStyle
	{
		None,// No ears
		Ear1_Male,
		Ear2_Male,
		Ear3_Male,
		Ear4_Male,
		Ear1_Female,
		Ear2_Female,
		Ear3_Female,
		Ear4_Female
	}
}
