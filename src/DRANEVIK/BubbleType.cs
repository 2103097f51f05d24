/*
 * Four speech bubble shapes, Round at 0 through Square at 3.
 */
namespace DRANEVIK
{
	public enum BubbleType
	{
		BubbleType_Round = 0,
		BubbleType_Shout,
		BubbleType_Thought,
		BubbleType_Square
	}
}
