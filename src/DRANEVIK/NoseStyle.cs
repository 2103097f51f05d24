/*
 * Nose shapes: None at 0, Nose1 to Nose12 male at 1 to 12, and the same twelve female at 13 to 24.
 */
namespace DRANEVIK
{
	public enum NoseStyle
	{
		None,// No nose
		Nose1_Male,
		Nose2_Male,
		Nose3_Male,
		Nose4_Male,
		Nose5_Male,
		Nose6_Male,
		Nose7_Male,
		Nose8_Male,		
		Nose9_Male,
		Nose10_Male,
		Nose11_Male,
		Nose12_Male,
		Nose1_Female,
		Nose2_Female,
		Nose3_Female,
		Nose4_Female,
		Nose5_Female,
		Nose6_Female,
		Nose7_Female,
		Nose8_Female,		
		Nose9_Female,
		Nose10_Female,
		Nose11_Female,
		Nose12_Female
	}
}
