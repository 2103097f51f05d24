/*
 * MessageHistoryType has no access modifier, so it is internal; MessageType is public.
 */
namespace DRANEVIK
{
	#region Enums

	enum MessageHistoryType
	{
		none,
		SENT,
		READ
	}
	public enum MessageType
	{	
		none,
		Notify,
		Text,
		VeeMote,
		Picture,
		Postcard,
		Video,
		URL
	}
#endregion	
}
