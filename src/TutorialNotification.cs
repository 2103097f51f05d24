/*
 * Runs a staged intro tutorial as one persistent notification that survives scene loads, reading
 * each stage's strings and metadata from TutorialData and moving
 * NotificationsData.Instance.tutorialStage forward when hooked buttons are pressed. Awake assigns
 * TutorialButtonHit and SideMenuHit to the button classes' static callbacks, GetTutNotification
 * assigns BackToHome to Interaction, and OnDestroy removes all of them. A stage goes through
 * CheckTutorialStageBeforeGettingNextOne, which either raises TutorialCompletedCB past the last
 * stage or calls GetTutNotification to fill the base-class fields, grey out other buttons and show
 * the panel once the doors open. Button hits and BackToHome call Recycle to hide the notification
 * before moving on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DRANEVIK;
public class TutorialNotification : NotificationBase {

	/// <summary>
	/// The first instance to Awake claims this and persists across scenes; any later instance
	/// destroys itself.
	/// </summary>
	public static TutorialNotification instance;
	
	/// <summary>
	/// One row of strings per stage, indexed by stage number and set once in SetTutorialData.
	/// </summary>
	private string[][] dTutorialData;
	private TutorialData.tutorialMetaData[] dTutorialMetaData;
	
	/// <summary>
	/// Row count of dTutorialData; a stage equal to or above it means the tutorial has ended.
	/// </summary>
	private int totalNumberOfTutorialStages;
	

	
	/// <summary>
	/// Holds the current stage's dURL, which doubles as the button name passed to GreyOutButton.
	/// </summary>
	[HideInInspector] public string checkTutorialStage = "white";
	
	/// <summary>
	/// Set when an exit-type button hides the notification; while true, other button hits are
	/// ignored until BackToHome clears it.
	/// </summary>
	[HideInInspector] public bool hideUnitilHomeScreen;
	
	private UISprite greyBackGround;
	[HideInInspector] public bool onScreen;
	
	/// <summary>
	/// Captured once in Start, so each stage's iconScale multiplies the original size rather than
	/// the previous stage's size.
	/// </summary>
	private int iconStartWidth;
	private int iconStartHeight;
	
	private bool loginScene;
	
	/// <summary>
	/// Raised with a button name whenever the highlighted button changes; listeners do the greying.
	/// </summary>
	public static event GreyOutButtonDel GreyOutButtonCB;
	
	/// <summary>
	/// Last stage seen by Update, used only to log stage changes.
	/// </summary>
	private int previousTutorialStep;
	
	[HideInInspector] public bool cOnce;
	 private int tutorialStage;
	GameObject standardNotification;
	
	[HideInInspector] public string tutorialHightlightedButton;
	
	/// <summary>
	/// Raised when the tour ends: from Recycle when recycledRealsed is set, or when a stage check
	/// finds the stage past the last row.
	/// </summary>
	public event HasDownloadedDel TutorialCompletedCB;
	
    private void Awake()
    {

		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			
			// Stage data is loaded before the callbacks below are assigned, since they index it.
			SetTutorialData();
			
			//hooking up for tutorial hits
			if (CustomButton.CustButtonTutorialNotificationCB == null)
			{
				// Each callback is assigned only when its slot is empty, so an earlier subscriber
				// keeps the slot.
				CustomButton.CustButtonTutorialNotificationCB = TutorialButtonHit;
			}
			
			//hooking up for tutorial hits
			if (SideMenuHeading.SideMenuHeadingTutorialNotificationCB == null)
			{
				SideMenuHeading.SideMenuHeadingTutorialNotificationCB = SideMenuHit;
			}
			
			//hooking up for tutorial hits
			if (CustomScrollButton.ScrollButtonTutorialNotificationCB == null)
			{
				CustomScrollButton.ScrollButtonTutorialNotificationCB = TutorialButtonHit;
			}
			
			// Expects a scene object named greyBackGround to exist when the first instance wakes.
			greyBackGround = GameObject.Find("greyBackGround").GetComponent<UISprite>();
			greyBackGround.alpha = 0f;
			greyBackGround.collider.enabled = false;
			greyBackGround.collider.enabled = false;


		} else if (instance != this)
		{
			Destroy(gameObject);
		}
    }
	
	// Use this for initialization
	void Start()
	{
		// Base setup runs before the icon size is read, because thePic belongs to the base class.
		SetUpBase();
		
		if (NotificationsData.Instance.NotTut != null)
		{
			// Raised depth keeps the tutorial panel above other panels while this instance lives;
			// OnDestroy sets it back to 1.
			NotificationsData.Instance.NotTut.GetComponent<UIPanel>().depth = 100;
		}
		
		iconStartWidth = thePic.width;
		iconStartHeight = thePic.height;
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
		if (NotificationsData.Instance.tutorialStage != previousTutorialStep)
		{
			Debug.Log("PREVIOUS TUTORIAL STAGE: " + previousTutorialStep);
			Debug.Log("NEW TUTORIAL STAGE: " + NotificationsData.Instance.tutorialStage);
		}
		previousTutorialStep = NotificationsData.Instance.tutorialStage;
		
		// The base per-frame update runs only while the stage is 1.
		if (NotificationsData.Instance.tutorialStage == 1)
		{
			BaseUpdate();
		}
		

		
	}
	
	void OnDestroy()
	{
		// A duplicate destroyed in Awake leaves the surviving instance's panel and hooks alone.
		if (instance != this)
		{
			return;
		}
		
		if (NotificationsData.Instance.NotTut != null)
		{
			NotificationsData.Instance.NotTut.GetComponent<UIPanel>().depth = 1;
		}
		
		BaseDestroy();
		
		Interaction.TutorialHomeScreenCB -= BackToHome;
		SideMenuHeading.SideMenuHeadingTutorialNotificationCB -= SideMenuHit;
		CustomScrollButton.ScrollButtonTutorialNotificationCB -= TutorialButtonHit;
		CustomButton.CustButtonTutorialNotificationCB -= TutorialButtonHit;
		
	}
	
	
	/// <summary>
	/// Hides the notification and the grey overlay; only the recycledRealsed branch also hides the
	/// panel and the dark circle, clears the highlight and reports completion.
	/// </summary>
	public override void Recycle()
	{
		greyBackGround.alpha = 0f;
		greyBackGround.collider.enabled = false;
		
		if (recycledRealsed == true)
		{
			RecycleUIElements(false);
			onScreen = false;
			NotificationsData.Instance.DarkBackCircleSprite.alpha = 0f;
			
			thisScrollObject.GetComponent<UIPanel>().enabled= false;
			// The tour is over: no button stays greyed out.
			GreyOutButton("white");
		
			if (TutorialCompletedCB != null)
			{
				TutorialCompletedCB();
			}
		} else
		{
			//We are still on the home screen the incoming notifcation before
			RecycleUIElements(false);
			onScreen = false;
		}
		
	}
	
	
	/// <summary>
	/// Fills the notification either from a fixed continue prompt or from the row for tutStage,
	/// then sets the highlight and icon and shows it once the doors open. The row comes from
	/// tutStage but overlay and icon metadata come from NotificationsData.Instance.tutorialStage,
	/// and the callers shown pass that same value.
	/// </summary>
	public void GetTutNotification(int tutStage, bool specialReturnToHomeNotifcication = false)
	{
		
		if (Interaction.TutorialHomeScreenCB == null)
		{	
			// BackToHome is hooked on the first request, not in Awake.
			Interaction.TutorialHomeScreenCB = BackToHome;	
		}
		

		if (specialReturnToHomeNotifcication == true)
		{
			// The continue prompt keeps the previous stage's overlay and its collider, hides the
			// dark circle and resets the icon to its start size.
			dName = "continue_tutorial";
			dDiscription = Localization.Get("kTutorialContinue");
			dType = "13";
			dURL = "white";
			dObjURI = string.Empty;
			dPic = "HelpScreen_Guide";
			
			NotificationsData.Instance.DarkBackCircleSprite.alpha = 0f;
			
			thePic.width = iconStartWidth;
			thePic.height = iconStartHeight;
			
		} else
		{
		
			
			if (NotificationsData.tutorials_ON == false)
			{
				NotificationsData.tutorials_ON = true;
				
			}
			
			tutorialStage = tutStage;
			
			// The row must hold at least six entries, read in order as name, localisation key,
			// type, URL, object URI and picture.
			string[] tutArray = dTutorialData[tutorialStage];
			dName = tutArray[0];
			
			//  This will translate the Notification regardless if you're playing the game
			// in a different language. If the string returns an empty value, then the
			// Localization language is reverted back to English in order to translate the string in English.
			string DTutLocString = tutArray[1];
			dDiscription = Localization.Get(DTutLocString);
			if(dDiscription == string.Empty)
			{
				// The previous language is restored straight after, so only this one lookup falls
				// back to English.
				string saveLanguage = Localization.language;
				Localization.language = "English";
				dDiscription = Localization.Get(DTutLocString);
				Localization.language = saveLanguage;
			}
			dType = tutArray[2];
			dURL = tutArray[3];
			dObjURI = tutArray[4];
			dPic = tutArray[5];
			
			greyBackGround.alpha = dTutorialMetaData[NotificationsData.Instance.tutorialStage].greyBGAlpha;
			NotificationsData.Instance.DarkBackCircleSprite.alpha = dTutorialMetaData[NotificationsData.Instance.tutorialStage].iconBGAlpha;
			
			// Example: with iconScale 1.5 and a 100 by 80 start size, the icon becomes 150 by 120;
			// the int cast drops any fraction.
			thePic.width = (int)(iconStartWidth * dTutorialMetaData[NotificationsData.Instance.tutorialStage].iconScale);
			thePic.height = (int)(iconStartHeight * dTutorialMetaData[NotificationsData.Instance.tutorialStage].iconScale);
			
			// The collider blocks taps behind the overlay only while the overlay is visible.
			if (greyBackGround.alpha == 0f)
			{
				greyBackGround.collider.enabled = false;
			}  else
			{
				greyBackGround.collider.enabled = true;
			}
		}
		
		checkTutorialStage = dURL;
		GreyOutButton(checkTutorialStage);
		
		thePic.spriteName = dPic;
		notificationText.text = dDiscription;
		noteType = 					  GetNotType();
		
		// Showing waits for the end of this frame and then for the doors to open.
		StartCoroutine(DelayedShowNotification());
	}
	
	/// <summary>
	/// Polls once per frame until the UI doors report Open, then shows the panel only if
	/// ShouldShowTutorialNotification allows it.
	/// </summary>
	IEnumerator DelayedShowNotification()
    {
		yield return new WaitForEndOfFrame();
		
		while (UIManager.Instance.mDoorState != UIManager.DoorState.Open)
		{
			yield return new WaitForEndOfFrame();
		}
		
		if (ShouldShowTutorialNotification())
		{
			
			thisScrollObject.GetComponent<UIPanel>().enabled= true;

			GetComponent<BoxCollider>().enabled = true;
			
			
			UpdateUIPlacment();
			
			onScreen = true;

			
		}
		
	}
	

	
	/// <summary>
	/// False past the last stage; otherwise true on the stage's activeScreen or when the UI state
	/// is eNone.
	/// </summary>
	private bool ShouldShowTutorialNotification()
	{
		if (NotificationsData.Instance.tutorialStage >= totalNumberOfTutorialStages)
		{
			return false;
		}
		
		
		if (UIManager.Instance.mUIState == dTutorialMetaData[NotificationsData.Instance.tutorialStage].activeScreen || 
			UIManager.Instance.mUIState == UIManager.eState.eNone)
		{
			return true;
		}
		
		return false;
	}
 	
	
	/// <summary>
	/// The stage argument is not read; the shared tutorialStage decides both the end check and
	/// which row is shown.
	/// </summary>
	public override void CheckTutorialStageBeforeGettingNextOne(int stage, bool specialReturnToHomeNotifcication)
	{
		
		if (NotificationsData.Instance.tutorialStage >= totalNumberOfTutorialStages)
		{
			if (TutorialCompletedCB != null)
			{
				TutorialCompletedCB();	
			}
		} else
		{
		
			//2 of 3 - only move onto the next stage if the gems have been collected
			//put here to allow the greying out of the button first, if it was 
			//below the Greyout would put the Greyout down off the home scene
			if (NotificationsData.Instance.tutorialStage == 2 && NotificationsData.Instance.tutorialGemsCollected == true)
		 	{
				// Example: at stage 2 with gems collected, the stage becomes 3 and the customise
				// button is highlighted before the stage-3 row is requested.
				NotificationsData.Instance.tutorialStage += 1;
				GreyOutButton("white_CustomiseButton");
			}
			
			if (specialReturnToHomeNotifcication == true)
			{
				GetTutNotification(NotificationsData.Instance.tutorialStage,true);
			} else
			{
				GetTutNotification(NotificationsData.Instance.tutorialStage,false);
			}
			
		}
	}
	
	/// <summary>
	/// Records the name and forwards it to GreyOutButtonCB listeners; with no listener only the
	/// name is stored.
	/// </summary>
	public override void GreyOutButton(string buttonName)
	{
		Debug.Log("HIGHLIGHTED BUTTON NAME: " + buttonName);
		tutorialHightlightedButton = buttonName;

		if (GreyOutButtonCB != null)
		{
			GreyOutButtonCB(buttonName);
		}
	}
	
	//This is the DELEGAE IMPLMENTATION
	public void BackToHome()
	{
		// Runs when Interaction reports a return home; any homeAction other than the three cases
		// leaves the notification hidden.
		hideUnitilHomeScreen = false;
		Recycle();
		
		switch(dTutorialMetaData[NotificationsData.Instance.tutorialStage].homeAction)
	 	{
			case "show":
			//This means show the screen again once you get back home
			CheckTutorialStageBeforeGettingNextOne(NotificationsData.Instance.tutorialStage,false);
			break;
			
			case "continue":
			//This will get a special continue tutorial notification - see above Get Tut Noti
			//so when cliked it will just return you to the next screen
			CheckTutorialStageBeforeGettingNextOne(NotificationsData.Instance.tutorialStage,true);
			break;
			
			// The stage is bumped before the check, so the next row is shown directly.
			case "advance":
			//This will just continue straight to the next one becuase its a transistion type
			NotificationsData.Instance.tutorialStage++;
			CheckTutorialStageBeforeGettingNextOne(NotificationsData.Instance.tutorialStage,false);
			break;
		}
		
	}
	
	/// <summary>
	/// Any side-menu heading hit advances exactly one stage, whichever heading it was.
	/// </summary>
	private void SideMenuHit(GameObject theButtonPressed, string nameOfButtonInTutorialData)
	{
		GreyOutButton(dURL);
		Recycle();
		NotificationsData.Instance.tutorialStage += 1;
		CheckTutorialStageBeforeGettingNextOne(NotificationsData.Instance.tutorialStage,false);
	}

	// DELEGATE
	// RECYCLED 
	public void TutorialButtonHit(GameObject theButtonPressed, string nameOfButtonInTutorialData)
	{
		// Exit-type buttons only hide the notification and set the hold flag; any other button
		// advances one stage unless that flag is set.
		if (theButtonPressed.name == "CancelButton" || theButtonPressed.name == "Icon6_Exit" ||
			theButtonPressed.name == "LeaveButton")
		{
			hideUnitilHomeScreen = true;
			Recycle();
		} else
		{
			if (hideUnitilHomeScreen == false)
			{
				GreyOutButton(dURL);
				Recycle();
				NotificationsData.Instance.tutorialStage += 1;
				CheckTutorialStageBeforeGettingNextOne(NotificationsData.Instance.tutorialStage,false);
			}
		}
		
	}
	
	/// <summary>
	/// The stage count comes from the row array, so the metadata array needs at least as many
	/// entries.
	/// </summary>
	private void SetTutorialData()
	{
		
		dTutorialData = TutorialData.introTutorialData;
		dTutorialMetaData = TutorialData.introTutorialMetaData;
		
		totalNumberOfTutorialStages = dTutorialData.Length;
		
	}
	
	
	/// <summary>
	/// Compares against the current stage's activeScreen, so the stage must be within the metadata
	/// table.
	/// </summary>
	public bool OnCorrectScreen(UIManager.eState state)
	{
		if (state == dTutorialMetaData[NotificationsData.Instance.tutorialStage].activeScreen)
		{
			return true;
		} else
		{
			return false;
		}
	}
	

	/// <summary>
	/// Re-enters the tutorial after returning home: stages 4 to 13 request the customise state with
	/// a sub-scene and close the doors, each case sets the stage to resume from and the button to
	/// highlight, and the highlight waits for the doors to reopen.
	/// </summary>
	public override void BackHomeTutorialCheck()
	{
		switch (NotificationsData.Instance.tutorialStage)
		{
			
			// Stage 0 keeps whatever ResetURL already holds.
			case 0:
			
			break;
			
			case 1:
			case 2:
			
			ResetURL = "white";
			break;
			
			case 3:
			
			
			ResetURL = "white_CustomiseButton";
			break;
			
			
			case 4:
			
				NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eWardrobe;
				Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
				Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
				UIManager.Instance.CloseDranevikDoors(false);
					
				NotificationsData.Instance.tutorialStage = 4;
		
			
			ResetURL = "white";
			
			break;
			
			case 5:
			NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eWardrobe;
			Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
			Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
			UIManager.Instance.CloseDranevikDoors(false);
			
			NotificationsData.Instance.tutorialStage = 5;
			
			ResetURL = "white_Icon1_Customise";
			
			break;
			
			
			
			case 6:
			NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eCustomising;
			Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
			Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
			UIManager.Instance.CloseDranevikDoors(false);
			
			NotificationsData.Instance.tutorialStage = 6;
			
			ResetURL = "white";
			break;
			
			case 7:
			NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eCustomising;
			Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
			Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
			UIManager.Instance.CloseDranevikDoors(false);
			
			NotificationsData.Instance.tutorialStage = 7;
			
			ResetURL = "white_Icon2_Wardrobe";
			break;
			
			case 8:
			NotificationsData.Instance.StopRandomFootHighlight = true;
			NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eWardrobe;
			Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
			Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
			UIManager.Instance.CloseDranevikDoors(false);
			
			NotificationsData.Instance.tutorialStage = 8;
			
			ResetURL = "white";
			break;
			
			case 9:
			case 10:
			case 11:
			case 12:
			NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eWardrobe;
			Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
			Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
			UIManager.Instance.CloseDranevikDoors(false);
			
			// Stages 9 to 12 all resume at stage 8 with the feet icon highlighted.
			NotificationsData.Instance.tutorialStage = 8;
			
			ResetURL = "white_Icon5_Feet";
			
			break;
			
			case 13:
			
			NotificationsData.Instance.whichPartOfCustomisingScene = (int)CustomiseScene.eWardrobe;
			Manager.Instance.sessionMan.SubScene = NotificationsData.Instance.whichPartOfCustomisingScene;
			Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
			UIManager.Instance.CloseDranevikDoors(false);
			
			// Stage 13 leaves ResetURL unchanged.
			NotificationsData.Instance.tutorialStage = 13;
			
			break;
			
			case 15:
			// Stage 15 resumes at 14; stage 14 and stages above 15 take the default case.
			NotificationsData.Instance.tutorialStage = 14;
			
			ResetURL = "white_MessageButton";
			break;
			
			default:
			
			ResetURL = "white";
			break;
			
		}
		
		// The highlight waits for the doors to open while the stage check starts at once.
		StartCoroutine(DelayedGreyOutButton());
		CheckTutorialStageBeforeGettingNextOne(NotificationsData.Instance.tutorialStage,false);
		
	}
	
	
	/// <summary>
	/// Same door wait as DelayedShowNotification, then applies ResetURL.
	/// </summary>
	IEnumerator DelayedGreyOutButton()
    {
		yield return new WaitForEndOfFrame();
		
		while (UIManager.Instance.mDoorState != UIManager.DoorState.Open)
		{
			yield return new WaitForEndOfFrame();
		}
		GreyOutButton(ResetURL);
		
	}
	
}
