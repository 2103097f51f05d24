/*
 * Three UI enums for context-menu actions, avatar customisation steps and bar layouts, each
 * starting at 0.
 */
using UnityEngine;

namespace DRANEVIK
{
	/// <summary>
	/// LogOut is 5, the last of six actions.
	/// </summary>
	public enum eContextSelection
	{
		Gift = 0,
		ScreenShot,
		Selfie,
		SetAction,
		TalkBack,
		LogOut
	}
	/// <summary>
	/// Max is 25 as a value: None at 0 plus the 24 steps Start through WardrobeButtons.
	/// </summary>
	public enum eCustomiseSequences
	{
		None = 0,
		
		Start,
		Sex,
		Chin,
		Hair,
		Skin,
		FacialHair,
		Nose,
		Eyes,
		EyeBrows,
		Mouth,
		Ears,
		Glasses,
		Body,
		Scene,
		SignUp,
		Wardrobe,
		BackGround,
		Mood,
		Slots,
		Randomise,
		EyeShadow,
		Freckles,
		ChangeSex,
		WardrobeButtons,
		
		/// <summary>
		/// Max is the count of values below it (24).
		/// </summary>
		Max
	}
	
	/// <summary>
	/// Bar kinds numbered 0 to 24, eProfileMessageBar through eAnimationSelectionHeader.
	/// </summary>
	public enum eBarType
	{
		eProfileMessageBar = 0,
		eHistoryBar107B,
		eTickSubBar,
		eMenuBar,
		eSubMenuBar,
		eSearchBar,
		eMessageHistoryBar,
		eInspectorBar,
		eInspectorContainerBar,
		eFilterSearchBar,
		eFilterHeaderBar,
		eFilterSubBar,
		eApplyClearBar,
		eSelectionBar,
		eShopInfoBar,
		eShopInfoDetailsBar,
		eShopRedBar,
		eMenuFrostedBar,
		eBGContainer,
		eBGItem,
		eMoodItem,
		eProfileVP,
		eProfileVBucks,
		eProfileVoucherInfo,
		eAnimationSelectionHeader
	}
}
