/*
 * None 0, Male 1, Female 2, the same values as Gender's Unknown, Male and Female.
 */
namespace DRANEVIK
{
	public enum Sex
	{
		None,
		Male = 1,
		Female = 2	
	}
}
