/*
 * Jaw shapes: None at 0, Jaw1 to Jaw9 male at 1 to 9, and the same nine female at 10 to 18.
 */
namespace DRANEVIK
{
	public enum JawStyle
	{
		None,// No jaw
		Jaw1_Male,
		Jaw2_Male,
		Jaw3_Male,
		Jaw4_Male,
		Jaw5_Male,
		Jaw6_Male,
		Jaw7_Male,
		Jaw8_Male,		
		Jaw9_Male,
		Jaw1_Female,
		Jaw2_Female,
		Jaw3_Female,
		Jaw4_Female,
		Jaw5_Female,
		Jaw6_Female,
		Jaw7_Female,
		Jaw8_Female,		
		Jaw9_Female,		
	}
}
