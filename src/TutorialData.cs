using UnityEngine;

/// <summary>
/// Per-step data for the intro tutorial; introTutorialData and introTutorialMetaData are read by
/// the same step number, so both arrays must keep the same order and length of 17.
/// </summary>
public class TutorialData : MonoBehaviour 
{
	//0 string index
	//1 string popUpText
	//2 int fontSize
	//3 string arrowPos
	//4 string fingerPos

    public struct tutorialMetaData
    {
        public tutorialMetaData(float scale, float greyAlpha, float iconAlpha, string homeAction, DRANEVIK.UIManager.eState activeScreen)
        {   
            this.iconScale = scale;
            this.greyBGAlpha = greyAlpha;
            this.iconBGAlpha = iconAlpha;
            this.homeAction = homeAction;
            this.activeScreen = activeScreen;
        }

        public float iconScale;
        public float greyBGAlpha;
        public float iconBGAlpha;
        /// <summary>
        /// "show" and "advance" steps run on home or wardrobe screens; "continue" marks steps
        /// played inside menus.
        /// </summary>
        public string homeAction; //["continue", "show", "advance"]
        public DRANEVIK.UIManager.eState activeScreen;
    }


	/// <summary>
	/// Fields: step number, text key, font size, highlight name, an always-empty slot, then a
	/// sprite name. The first field must equal the row's position.
	/// </summary>
	public static string[][] introTutorialData = new string[][] {
		
		// the intro
		new string[] {	"0",  "ktut1",  "12",  "white", string.Empty, "HelpScreen_Guide" },//show dranevik spinning
		new string[] {	"1",  "ktut1",  "12",  "white", string.Empty, "Manipulator_Tap" },//have user tap dranevik
		new string[] {	"2",  "ktut2",  "12",  "white_CustomiseButton", string.Empty, "Gems_Icons" },//describe customisation button
		new string[] {	"3",  "ktut3",  "14",  "white", string.Empty, "HomeScreen_Wardrobe_Button_2" },//mention how we earn dranevik bux
		new string[] {	"4",  "ktut4",  "12",  "white_Icon1_Customise", string.Empty, "HelpScreen_Guide" },//customise a dranevik
		new string[] {	"5",  "ktut5",  "14",  "white", 	string.Empty, "Customise_Category_Dranevik" },//explain how to change skin
		new string[] {	"6",  "ktut6",  "12",  "white_Icon2_Wardrobe", string.Empty, "HelpScreen_Guide" },//mention how to buy clothes
		new string[] {	"7",  "ktut7",  "14",  "white", string.Empty, "Customise_Category_Wardrobe" },//explain how to buy clothes
		new string[] {	"8",  "ktut8",  "12",  "white_Icon5_Feet", string.Empty, "HelpScreen_Guide" },//explain how to look at items close up
		new string[] {	"9",  "ktut9",  "14",  "white", string.Empty, "Wardrobe_Icon_Feet" },
		new string[] {	"10",  "ktut10",  "14",  "white_shopItem", string.Empty, "Wardrobe_Icon_Torso" },
		new string[] {	"11",  "ktut11",  "14",  "white", string.Empty, "Gems_Icons" },//mention how to get gems 
		new string[] {	"12",  "ktut12",  "14",  "white_Icon6_Exit", string.Empty, "HelpScreen_Guide" },//pull away from skin
		new string[] {	"13",  "ktut13",  "14",  "white", string.Empty, "Menu_Icon_Cross" },
		new string[] {	"14",  "ktut14",  "12",  "white_MessageButton", string.Empty, "HelpScreen_Guide" },//explain the news and notification features
		new string[] {	"15",  "ktut15",  "12",  "white", string.Empty, "HelpScreen_Guide" },//talk about brand
		new string[] {	"16",  "ktut16",  "12",  "white", string.Empty, "HelpScreen_Guide" },//encourage to write in the app
	};

    /// <summary>
    /// ActionScale, 
    /// GreyBGAlpha, 
    /// IconBGAlpha, 
    /// HomeAction
    /// </summary>
    public static tutorialMetaData[] introTutorialMetaData = new tutorialMetaData[]{
		
		new tutorialMetaData(1f, 0f, 0f, "show", DRANEVIK.UIManager.eState.Home_NoMenus),
		new tutorialMetaData(1f, 0f, 1f, "show", DRANEVIK.UIManager.eState.Home_NoMenus),
		new tutorialMetaData(1f, 0f, 0f, "show", DRANEVIK.UIManager.eState.Home_NoMenus),  //Wait for the user to open the wardrobe
		new tutorialMetaData(1f, 0f, 1f, "show", DRANEVIK.UIManager.eState.Home_NoMenus),  //Wait for the user to open the wardrobe

        new tutorialMetaData(1f, 0f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe),
        new tutorialMetaData(0.7f, 0f, 1f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe),

        new tutorialMetaData(1f, 0f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Customising),
        new tutorialMetaData(0.7f, 0f, 1f, "continue", DRANEVIK.UIManager.eState.Customise_Customising),  //Stop at shop button

        new tutorialMetaData(1f, 0f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe),
        new tutorialMetaData(1f, 0f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe),  //Wait for the user to open the shop

        new tutorialMetaData(1f, 0.8f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe_Shop),

        new tutorialMetaData(1f, 0.8f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe_Shop_Info),
        new tutorialMetaData(1f, 0.8f, 0f, "continue", DRANEVIK.UIManager.eState.Customise_Wardrobe_Shop_Info),  //Wait for the user to close the info screen

        new tutorialMetaData(0.7f, 0f, 1f, "advance", DRANEVIK.UIManager.eState.Customise_Wardrobe),

        new tutorialMetaData(1f, 0f, 0f, "show", DRANEVIK.UIManager.eState.Home_NoMenus),
        new tutorialMetaData(1f, 0f, 0f, "continue", DRANEVIK.UIManager.eState.Home_Go),  //Wait for the user to look at the news page
        new tutorialMetaData(1f, 0.8f, 0f, "continue", DRANEVIK.UIManager.eState.Home_Go) //Wait for the user to close the app
	};
}
