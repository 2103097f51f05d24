/*
 * Log categories from Log at 0 to Replay at 19; MaxLogTypes equals 20, their count.
 */
namespace DRANEVIK
{
	public enum VLogType
	{
	    Log,
	    Warning ,
	    Error ,
	    Assert ,
	    GameLogic ,
	    Networking ,
	    NetworkServer ,
	    NetworkClient ,
	    Exception ,
	    Graphics ,
	    GUI ,
	    GUIMessage ,
	    Physics ,
	    Terrain ,
	    Audio ,
	    AI ,
	    Content ,
	    System ,
	    Input ,
	    Replay ,
	    MaxLogTypes
	}
}
