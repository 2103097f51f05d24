/*
 * Application screens and authentication sub-states, numbered from eNoState at 0 through eVideo at
 * 16; eNoState is also the default value.
 */
namespace DRANEVIK
{
	public enum AppState	
	{
		eNoState = 0,
		eHome,
		eFriends, 
		eCustomise,
		eMessage,
		eSelfie,
		eTalkBalk,
		eStickers,
		eWallpaper,
		eAuthenticate,
		eAuthenticate_SignIn,
		eAuthenticate_SignUp, 
		eAuthenticate_PickADranevik, 
		eAuthenticate_SocialNewAccount, 
		eAuthenticate_ChangePassword, 
		eAuthenticate_ResetPassword,
		eVideo
	}	
}
