/*
 * Runs the home screen. Entering the eHome state builds the nav buttons, help, notifications panel
 * and screen-flash overlay under the UI root, and leaving it destroys most of them again. Each
 * frame, Update fades the buttons with the UI manager's busy flag, steps the flash state machine,
 * and eases Dranevik's yaw back to facing forward once a horizontal drag ends. Button releases go
 * through ButtonCB by object name to menus, the customise scene, poses or a screenshot. The
 * capture button tells a tap (save a screenshot to a pictures folder) from a hold (record the
 * microphone, then play it back pitched up with mouth animation). Static members show and hide the
 * banner ad and notifications for other screens.
 */
#define DEBUG_LEVEL_ERROR
#define DEBUG_LEVEL_WARN

using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;

namespace DRANEVIK
{
	/// <summary>
	/// A Scene whose OnStateChange and OnLeaveState overrides act only when the state entered or
	/// left is eHome.
	/// </summary>
	public class Interaction : Scene
	{
		/// <summary>
		/// Bit flags OR-ed into mModifier. Only MODIFIER_TRANS_X is set (by OnDragged) and tested
		/// (by HandleDragGestureForItemPreview) here.
		/// </summary>
		private const int MODIFIER_TRANS_X = 1;
		private const int MODIFIER_TRANS_Y = 2;
		private const int MODIFIER_ROTATION = 4;
		private const int MODIFIER_SCALE = 8;

		// ----------------------------------------------------------- Object References

		[SerializeField]
		private GameObject MainCamera;

		[SerializeField]
		private GameObject MessageButton;

		[SerializeField]
		private GameObject CustomiseButton;

		[SerializeField]
		private GameObject LeftMenuButton;

		[SerializeField]
		private GameObject RightMenuButton;

		[SerializeField]
		private GameObject CaptureButton;

		[SerializeField]
		private GameObject FullscreenButton;

		/// <summary>
		/// Public gesture controller reference, assigned in the inspector.
		/// </summary>
		public GesturesController gesturesCtrl;


		[SerializeField]
		private GameObject ScreenFlashPrefab;

		[SerializeField]
		private GameObject loadingRoot;

		public GameObject helpPrefab;

		public GameObject notificationsPrefab;

		public GameObject notificationsTutPrefab;

		private GameObject mActiveObj;

		private bool mInitialised = false;

		/// <summary>
		/// These hold the instances InitInteraction makes from the serialized prefabs above.
		/// OnLeaveState destroys them, so they are rebuilt on every entry to home.
		/// </summary>
		private GameObject mMessageButton;

		private GameObject mCustomiseButton;

		private GameObject mLeftMenuButton;

		private GameObject mCaptureButton;

		private GameObject mFullscreenButton;

		private GameObject mScreenFlash;

		/// <summary>
		/// These are found in the scene by name, not created here. A release on either goes to
		/// EnterProfile.
		/// </summary>
		private GameObject gemsProfileButton;
		private GameObject vbuxProfileButton;

		/// <summary>
		/// Every VLog.log call in the class is gated on this flag, so that debug output stays off
		/// while it is false.
		/// </summary>
		private static bool bDebug = false;

		/// <summary>
		/// Gates CreateNotifications and each HideNotificitons call made from this class.
		/// </summary>
		private static bool Notifications_ON = true;

		public delegate void CheckTheLevelDel();

		public delegate void HideNotDel(hideType h);

		/// <summary>
		/// Awake puts the background camera at this local position on every entry to the scene.
		/// </summary>
		public static Vector3 uiCamPos = new Vector3(0.0f, 0.0f, -877.4792f);

		/// <summary>
		/// DoScreenshot steps through START, FADE_DOWN and OFF, and UpdateScreenFlash turns each
		/// state into a flash alpha every frame. NONE is the field's default until
		/// CreateScreenFlash sets OFF, and it touches nothing, so UpdateScreenFlash can run before
		/// mScreenFlashSpr exists.
		/// </summary>
		private enum FLASH_STATE
		{
			FLASH_STATE_NONE = 0,
			FLASH_STATE_OFF,
			FLASH_STATE_START,
			FLASH_STATE_FADE_DOWN
		}

		/// <summary>
		/// SetSpriteAlphas writes mAlpha into these sprites.
		/// </summary>
		private UISprite mMessageSpr;

		private UISprite mCustomiseSpr;

		private UISprite mLeftMenuSpr;

		private UISprite mCaptureButtonSpr;

		private UISprite mScreenFlashSpr;

		private UIManager mUIMan;

		/// <summary>
		/// Shared fade level of the home buttons. Update moves it toward 0 while the UI manager is
		/// busy and toward 1 otherwise.
		/// </summary>
		private float mAlpha;

		/// <summary>
		/// Update leaves mAlpha untouched while this is false. DoCapture and OnLeaveState clear it
		/// so the buttons stay hidden during a capture or while leaving home.
		/// </summary>
		public static bool mDoAlpha;

		/// <summary>
		/// Holds off Update's fade while DoFirstLoadSequence runs.
		/// </summary>
		private bool bInLoadingSeq;

		private int mModifier;

		/// <summary>
		/// Yaw in degrees, clamped to -180..180 while dragging. The target is where Update eases
		/// the yaw to, and the speed is the Lerp rate per second. While DragRotating is true, a
		/// finger is driving the yaw and the easing is paused.
		/// </summary>
		private float mDranevikRotationY = 0.0F;
		private float mDranevikTargetRotationY = 0.0F;
		private float mDranevikRotationSpeed = 10.0f;
		private bool mDranevikDragRotating = false;

		private GameObject mHelpObj;
		private GameObject mNotificationsPrefab;

		private UISprite mHelpButtonSpr;

		private GameObject mHelpOverlayObj;

		/// <summary>
		/// Makes Help.CheckEnable run only once for this component, on the first frame the help
		/// button exists and the UI is not busy.
		/// </summary>
		private bool mCheckedHelp;

		private bool mInPose;
		/// <summary>
		/// Time of the last accepted pose, used by DoNextPose's throttle.
		/// </summary>
		private float mLastPoseTime;

		/// <summary>
		/// Fade-down rate in alpha units per second. DoScreenshot allows 0.2 s of fade, so the
		/// alpha goes from 1 to about 1 - 4*0.2 = 0.2, and then the OFF state snaps it to 0.
		/// </summary>
		private static float SCREEN_FLASH_SPEED = 4.0f;
		/// <summary>
		/// DoNextPose drops pose requests that come less than 0.3 s after the last accepted one.
		/// </summary>
		private static float MinTimeBetweenPoses = 0.3F;
		/// <summary>
		/// A capture press shorter than this is a tap, which takes a screenshot. A longer press is
		/// a hold, which records.
		/// </summary>
		private static float MinHoldTime = 0.3F;

		private string destinationString;

		/// <summary>
		/// When it is set, this runs before the right (profile) menu opens, from ButtonCB or
		/// EnterProfile.
		/// </summary>
		public static CheckTheLevelDel AfterLoadCB;

		private FLASH_STATE mFlashState;

		/// <summary>
		/// The export path is folder/dranevikImageName, plus an optional number, plus fileType.
		/// fileType also picks the encoder in ExportTextureToFile: PNG if it ends in .png, JPG
		/// otherwise.
		/// </summary>
		public string dranevikImageName = "Dranevik";
		public string exportFolderName = "DranevikExported";
		private string exportFileName = string.Empty;
		private string realFolderName = string.Empty;
		private string fileType = ".jpg";

		/// <summary>
		/// While this is false, RequestBanner, ShowBanner and HideBanner do nothing, and
		/// InitInteraction uses the 130-unit bottom offset instead of 300.
		/// </summary>
		private static bool bannerAdvertEnabled = false;
		private static BannerView bannerView;

		/// <summary>
		/// Start subscribes HideNotificitons to this static event, and HideNotificitons removes
		/// itself whenever it runs.
		/// </summary>
		public static event HideNotDel HideNotCB;

		private AudioClip recordedClip;
		/// <summary>
		/// recordTick is when recording began, and FinishRecordRoutine uses it to measure the clip
		/// length. capturePressTime drives the tap/hold split.
		/// </summary>
		private float recordTick;
		private float capturePressTime;
		/// <summary>
		/// False from the start of a recording until FinishTalkRoutine ends the playback.
		/// RecordPermissionCheck uses it to block a second recording.
		/// </summary>
		private bool captureAllowed = true;
		private bool hadPermissionBeforeStarting;
		/// <summary>
		/// Set while FinishRecordRoutine is pending, so a second release cannot start it again or
		/// stop the microphone early.
		/// </summary>
		private bool releasing;
		public static bool addedHideNotCust = false;

		// ------------------------------------------------------------------ Monobehaviours

		public static CheckTheLevelDel TutorialHomeScreenCB;



		/// <summary>
		/// Resets the per-entry state. It clears busy, keeps the fade off until InitInteraction or
		/// the load path enables it, and puts Dranevik at the origin facing forward. Then it
		/// requests the banner and hooks up notification hiding.
		/// </summary>
		void Start()
		{
			mUIMan = Manager.Instance.uiMan;

			// Make sure we are not busy
			Manager.Instance.uiMan.Busy = false;

			mDoAlpha = false;

			mInPose = false;

			Dranevik.Instance.gameObject.transform.localEulerAngles = Vector3.zero;
			Dranevik.Instance.gameObject.transform.localPosition = Vector3.zero;

			RequestBanner();

			// add notifications in inbox
			if (HideNotCB == null && Notifications_ON == true && NotificationsData.tutorials_ON == false)
			{
				// The HideNotCB == null check stops a later Interaction from adding a second
				// handler to the static event while one is still subscribed.
				HideNotCB += new HideNotDel (HideNotificitons);
			}
		}

		/// <summary>
		/// Removes the handler that CaptureButtonDown may have left on the static delegate, so it
		/// does not call into a destroyed component.
		/// </summary>
		void OnDestroy()
		{
			MessageReceiver.recordPermissionDel -= RecordPermissionCheck;
		}

		/// <summary>
		/// bannerView is static, so the banner is created and loaded at most once across instances.
		/// ShowBanner runs on every call, which shows the banner again after a HideBanner.
		/// </summary>
		void RequestBanner()
		{
			if(bannerView == null && bannerAdvertEnabled == true)
			{
				string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

				// Create a banner at the bottom of the screen
				bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

				// Create an empty ad request.
				AdRequest.Builder builder = new AdRequest.Builder();
				
				// Load the banner with the request.
				AdRequest request = builder.Build();
				bannerView.LoadAd (request);
			}
			ShowBanner ();
		}

		/// <summary>
		/// Takes one of two paths. If loading is already finished or the loading animation is
		/// skipped, it hides the loading root, opens the doors and enables the fade. Otherwise it
		/// marks everything loaded and runs the first-load sequence. Then it refreshes the animator
		/// controllers, places the background camera and sets the environment label.
		/// </summary>
		void Awake()
		{
			// Just in case if we are rentering Interaction from well Interaction
			if (Manager.Instance.loadingMan.State == LoadingState.AllLoaded || Manager.Instance.loadingMan.SkipLoadingAnim)
			{
				if (loadingRoot != null)
				{
					loadingRoot.SetActive(false);
				}

				Manager.Instance.uiMan.OpenDoors(false);
				mDoAlpha = true;
			}
			else
			{
				// Setting AllLoaded before starting the coroutine makes every later Awake take the
				// first branch.
				Manager.Instance.loadingMan.State = LoadingState.AllLoaded;

				// We must have come from intro/loading
				StartCoroutine(DoFirstLoadSequence());
			}

			DranevikData vd = Dranevik.Instance.GetProfile().GetDranevikData();
			DranevikAnimation vma = Dranevik.Instance.GetAnim();
			if (vd != null && vma != null)
			{
				// Update animation controllers in case their sex has changed
				if (vma.GetAnimator() != null)
				{
					// Controllers are chosen by vd.sex, so a profile change made elsewhere takes
					// effect on the next entry.
					vma.SetController(AvatarManager.Instance.GetAnimController(vd.sex));
				}

				if (vma.GetFaceAnimator() != null)
				{
					vma.SetFaceController(AvatarManager.Instance.GetAnimFaceController(vd.sex));
				}
			}

			Camera c = BackGround.Instance.GetCamera;
			if (c != null)
			{
				c.transform.localPosition = uiCamPos;
			}
			if(ExternalData.GetUserEnvironment() == ExternalEnvironment.LIVE)
			{
				// The live environment is name less
				Manager.Instance.uiMan.SetEnvName("");
			}
			else
			{
				Manager.Instance.uiMan.SetEnvName(ExternalData.GetUserEnvironment().ToString());
			}

			mInPose = false;
		}

		/// <summary>
		/// Hides the buttons at alpha 0, closes the doors, and waits one frame. Then it opens the
		/// doors, turns the fade back on and plays a wave. Busy is forced false after
		/// CloseDranevikDoors and again after the wait, so Update's fade heads toward 1 as soon as
		/// bInLoadingSeq clears.
		/// </summary>
		private IEnumerator DoFirstLoadSequence()
		{
			bInLoadingSeq = true;
			mAlpha = 0.0f;
			mDoAlpha = false;
			SetSpriteAlphas();
			Manager.Instance.uiMan.Busy = false;

			// Close the doors
			Manager.Instance.uiMan.CloseDranevikDoors(true);
			Manager.Instance.uiMan.Busy = false;

			yield return null;

			Manager.Instance.uiMan.Busy = false;
			mDoAlpha = true;
			Manager.Instance.uiMan.OpenDoors(false);

			// Do a wave
			DranevikAnimation vma = Dranevik.Instance.GetAnim();
			if (vma != null)
			{
			  vma.Wave();
			}
			bInLoadingSeq = false;

			yield return null;
		}

		/// <summary>
		/// Runs each frame, in order: the button fade (skipped during the first-load sequence), the
		/// screen flash, the yaw easing, and the one-time help check.
		/// </summary>
		void Update()
		{
			if (mDoAlpha && !bInLoadingSeq)
			{
				vmUtils.TendToValue(ref mAlpha, mUIMan.IsBusy() ? 0.0f : 1.0f, 4.0f);
				SetSpriteAlphas();
			}

			UpdateScreenFlash();

			UpdateDranevikRotation();

			// Once the home screen is up, its help shows itself the first time (once-only topic).
			if (!mCheckedHelp && mHelpButtonSpr != null && !mUIMan.IsBusy())
			{
				mCheckedHelp = true;
				mHelpButtonSpr.GetComponent<Help>().CheckEnable();
			}
		}

		/// <summary>
		/// Lays out the home buttons relative to the panel centre. For example, a 1080x1920 panel
		/// with no banner puts Message at (540-156, -960+130) = (384, -830), Customise at (-384,
		/// -830), Capture at (0, -830), and LeftMenu at (-540+116, 960-90) = (-424, 870).
		/// </summary>
		private void InitInteraction()
		{
			float lWidth = mUIMan.panelWidth;
			float lHeight = mUIMan.panelHeight;

			float ytransVal = 130f;

			// A 300-unit offset leaves room for the bottom banner when ads are enabled.
			if (bannerAdvertEnabled == true)
			{
				ytransVal = 300f;
			}

			if (bDebug)
			{ 
				VLog.log("Interaction - Panel Width: {0}, Height: {1}", lHeight, lWidth);
			}
			// Add Objects
			mMessageButton = AddHomeButton("MessageButton", MessageButton, new Vector3(lWidth / 2 - 156, -lHeight / 2 +ytransVal, 0));
			mMessageSpr = mMessageButton.GetComponent<UISprite>();

			mCustomiseButton = AddHomeButton("CustomiseButton", CustomiseButton, new Vector3(-lWidth / 2 + 156, -lHeight / 2 + ytransVal, 0));
			mCustomiseSpr = mCustomiseButton.GetComponent<UISprite>();

			mLeftMenuButton = AddHomeButton("LeftMenuButton", LeftMenuButton, new Vector3(-lWidth / 2 + 116, lHeight / 2 - 90, 0));
			mLeftMenuSpr = mLeftMenuButton.GetComponent<UISprite>();

			mCustomiseButton.transform.localScale = Vector3.one;
			mCustomiseButton.transform.localPosition = new Vector3(-lWidth / 2 + 156, -lHeight / 2 + ytransVal, 0);
			mCustomiseButton.GetComponent<CustomButton>().PressReleasedCallBack = new CustomButtonCB(ButtonCB);

			mCaptureButton = AddHomeButton("CaptureButton", CaptureButton, new Vector3(0, -lHeight / 2 + ytransVal, 0));
			mCaptureButtonSpr = mCaptureButton.GetComponent<UISprite>();
			// The capture button gets its own press and release handlers in place of the ButtonCB
			// release that AddHomeButton set. ButtonCB's "CaptureButton" case is reached only from
			// CaptureButtonUp's tap branch.
			mCaptureButton.GetComponent<CustomButton>().CallBack = new CustomButtonCB(CaptureButtonDown);
			mCaptureButton.GetComponent<CustomButton>().PressReleasedCallBack = new CustomButtonCB(CaptureButtonUp);
			mCaptureButton.GetComponent<CustomButton>().SetReleaseOnDragOut(false);

			// The full-screen button under the others: a tap on Dranevik does the next pose.
			mFullscreenButton = AddHomeButton("FullscreenButton", FullscreenButton, Vector3.zero);

			// Make the change profile buttons work
			gemsProfileButton = GameObject.Find("GemButton");
			vbuxProfileButton = GameObject.Find("VBuxButton");

			gemsProfileButton.GetComponent<CustomButton>().PressReleasedCallBack = new CustomButtonCB(EnterProfile);
			vbuxProfileButton.GetComponent<CustomButton>().PressReleasedCallBack = new CustomButtonCB(EnterProfile);


			// The fade starts from fully transparent, and Update brings the buttons in from here.
			mAlpha = 0.0f;
			SetSpriteAlphas();
			mDoAlpha = true;

			CreateHelp();

			if(Notifications_ON)
			{
				CreateNotifications();
			}

			// The tutorial hook runs only when something has assigned it and tutorials are
			// switched on.
			if(TutorialHomeScreenCB != null)
			{
				if(NotificationsData.tutorials_ON == true)
				{
					Debug.Log("<color=magenta>TutorialHomeScreenCB called.</color>");
					TutorialHomeScreenCB();
				}
			}

			CreateScreenFlash();

			// Make sure Dranevik is facing forward right now!
			Dranevik.Instance.gameObject.transform.localRotation = Quaternion.identity;

			// broadcast location update, not really thrilled to have it in the UI script, but it will do
			Messenger<string>.Broadcast(EventData.EventHierarchy[(int)EventData.EVENT_ID.ANALYTICS_LOCATION_UPDATE], "Main");
		}

		/// <summary>
		/// The press half of the capture button. It stores the press time for CaptureButtonUp's
		/// tap/hold split and asks for microphone permission. Recording then starts in
		/// RecordPermissionCheck, which is subscribed to MessageReceiver.recordPermissionDel.
		/// </summary>
		private void CaptureButtonDown(GameObject obj, string data)
		{
			capturePressTime = Time.time;
			// Stored before the request so RecordPermissionCheck can tell a fresh grant from an
			// existing one. The handler is subscribed once, until a fresh grant or OnDestroy
			// removes it.
			hadPermissionBeforeStarting = MessageReceiver.gotRecordP;
			// Removing before adding keeps repeated presses from stacking duplicate subscriptions.
			MessageReceiver.recordPermissionDel -= RecordPermissionCheck;
			MessageReceiver.recordPermissionDel += RecordPermissionCheck;
			CallNative.RequestPermission(CallNative.Permission.Microphone);
			
		}

		/// <summary>
		/// Starts recording when permission is present, was present at press time, and no recording
		/// or playback is running. The handler stays subscribed after a recording starts.
		/// </summary>
		public void RecordPermissionCheck()
		{
			if(MessageReceiver.gotRecordP)
			{
				// If we didn't have permission when the button was clicked, don't proceed, wait until it is pressed again
				if(!hadPermissionBeforeStarting)
				{
					MessageReceiver.recordPermissionDel -= RecordPermissionCheck;
					return;
				}

				if(captureAllowed)
				{
			        if(Microphone.devices.Length != 0)
		            {
						// Records a 12-second, non-looping buffer at 44100 Hz from the first
						// device. CaptureButtonUp and FinishRecordRoutine stop that same device.
						recordedClip = Microphone.Start(Microphone.devices[0], false, 12, 44100);
						recordTick = Time.time;
						Dranevik.Instance.GetAnim().ListenStart();
						captureAllowed = false;
					}
					else
					{
						Debug.LogError("No microphone detected");
					}
				}
			}
			else
			{
				Debug.LogError("No record permission granted.");
			}
		}

		/// <summary>
		/// The release half. For example, a press at 10.0 and release at 10.2 is a tap: it stops
		/// any recording that has started and falls through to ButtonCB's screenshot. A release at
		/// 11.5 is a hold, and the recording is finished in a coroutine.
		/// </summary>
		private void CaptureButtonUp(GameObject obj, string data)
		{
			// A tap saves a picture (ButtonCB's "CaptureButton" case); only a hold records.
			if(Time.time - capturePressTime < MinHoldTime)
			{
				if(!captureAllowed && !releasing)
				{
					Microphone.End(Microphone.devices[0]);
					Dranevik.Instance.GetAnim().ListenEnd();
					captureAllowed = true;
				}
				ButtonCB(obj, data);
				return;
			}
			if(MessageReceiver.gotRecordP && Microphone.devices.Length != 0 && !releasing)
			{
				releasing = true;
		      	StartCoroutine(FinishRecordRoutine());
			}
		}

		/// <summary>
		/// Keeps recording 0.3 s past the release, then stops. For example, recordTick 20.0 and a
		/// stop at 22.3 give 2.3 s. The button is dimmed to 0.5 and its collider turned off until
		/// FinishTalkRoutine restores both.
		/// </summary>
		private IEnumerator FinishRecordRoutine()
		{
			yield return new WaitForSeconds(0.3f);
			Microphone.End(Microphone.devices[0]);
			Dranevik.Instance.GetAnim().ListenEnd();


			// Disable the button
			mCaptureButton.GetComponent<UIWidget>().alpha = 0.5f;
			mCaptureButton.GetComponent<BoxCollider>().enabled = false;

			StartCoroutine(FinishListenRoutine(Time.time - recordTick));

			releasing = false;
		}

		/// <summary>
		/// After 0.5 s, plays the clip at pitch 1.4 and drives the mouth animator on Dranevik's
		/// face. AddMissingComponent reuses the animator if one is already there.
		/// </summary>
		private IEnumerator FinishListenRoutine(float time)
		{
			yield return new WaitForSeconds(0.5f);
			// play sound
			float pitch = 1.4f;
			SingletonComponent<AudioManager>.Instance.PlaySound(recordedClip, pitch);

			// animate Dranevik mouth when he speaks
			FaceAnimCTRL face = GameObject.Find("Dranevik").GetComponentInChildren<FaceAnimCTRL>();
			DranevikMouthAnimator mouthAnimator = face.gameObject.AddMissingComponent<DranevikMouthAnimator>();
			mouthAnimator.Start(time, pitch, DranevikMouthAnimator.MouthAnimation.eHappy);

			// Playback at a higher pitch is shorter, so the wait is time/pitch. For example, 2.3 s
			// / 1.4 is about 1.64 s.
			StartCoroutine(FinishTalkRoutine(time/pitch));
		}

		/// <summary>
		/// Ends the talk animation and re-enables recording and the button once playback time has
		/// passed.
		/// </summary>
		private IEnumerator FinishTalkRoutine(float time)
		{
		    yield return new WaitForSeconds(time);

		    Dranevik.Instance.GetAnim().TalkEnd();
			captureAllowed = true;
			mCaptureButton.GetComponent<UIWidget>().alpha = 1.0f;
			mCaptureButton.GetComponent<BoxCollider>().enabled = true;
		}

		/// <summary>
		/// Reuses a panel already in the scene named NotificationsPanel, for example one left from
		/// an earlier visit to home. Otherwise it creates one under the UI root and gives it that
		/// name so the next entry finds it. Either way, notifications are shown unless tutorials
		/// are on.
		/// </summary>
		private void CreateNotifications()
		{

			if(GameObject.Find("NotificationsPanel"))
			{
				mNotificationsPrefab = GameObject.Find("NotificationsPanel");

				if(Notifications_ON == true && NotificationsData.tutorials_ON == false)
				{
					HideNotificitons(hideType.showNotif);
				}

				return;
			}

			if (notificationsPrefab != null)
			{
				mNotificationsPrefab = Instantiate (notificationsPrefab) as GameObject;
			    mNotificationsPrefab.transform.parent = mUIMan.Root.transform;
			    mNotificationsPrefab.transform.localPosition = Vector3.zero;
				mNotificationsPrefab.transform.localScale = Vector3.one;
			    mNotificationsPrefab.name = "NotificationsPanel";

				// Wires the panel's grey background to the UI manager's handler. This needs a
				// greyBackGround object in the newly created panel.
				GameObject.Find("greyBackGround").GetComponent<CustomButton>().PressReleasedCallBack = new CustomButtonCB(mUIMan.GreyButtonCB);

				if(Notifications_ON == true && NotificationsData.tutorials_ON == false)
				{
					HideNotificitons(hideType.showNotif);
				}
			}
			else
			{
				Debug.LogError("Please add the NotificationsPrefab in the inspector - go to the interaction scene - scripts/Scene gameObject - Interaction");
			}
			
		}

		/// <summary>
		/// Builds the help overlay at panel width. The Help sprite joins the button fade and the
		/// one-time CheckEnable. While HelpOverlay is active, it blocks drag rotation.
		/// </summary>
		private void CreateHelp()
		{
			if(helpPrefab != null)
			{
				mHelpObj = Instantiate(helpPrefab) as GameObject;
				mHelpObj.transform.localPosition = Vector3.zero;
				mHelpObj.transform.localScale = Vector3.one;

				UIWidget helpWidget = (UIWidget)mHelpObj.GetComponent("UIWidget");
				helpWidget.width = (int)mUIMan.panelWidth;

				mHelpButtonSpr = mHelpObj.transform.Find("Help").GetComponent<UISprite>();
 				mHelpOverlayObj = mHelpObj.transform.Find("HelpOverlay").gameObject;
			}
		}

		/// <summary>
		/// Creates the full-screen flash under the UI root and finds its image by tag. Setting OFF
		/// makes UpdateScreenFlash hold the image at alpha 0 from now on.
		/// </summary>
		private void CreateScreenFlash()
		{
			mScreenFlash = Instantiate(ScreenFlashPrefab) as GameObject;
			mScreenFlash.name = "ScreenFlash";
			mScreenFlash.transform.parent = mUIMan.Root.transform;
			mScreenFlash.transform.localScale = Vector3.one;
			mScreenFlash.transform.localPosition = Vector3.zero;

			// Get Screen Flash Image Component
			GameObject screenFlashSpr = GameObject.FindWithTag("ScreenFlashImage");
			if (screenFlashSpr != null)
			{
				mScreenFlashSpr = screenFlashSpr.GetComponent<UISprite>();
				mScreenFlashSpr.alpha = 0.0f;
			}
			else
			{
				VLog.error("Can't Find Screen Flash Image GO!!");
			}

			mFlashState = FLASH_STATE.FLASH_STATE_OFF;
		}

		/// <summary>
		/// The null checks let this run before InitInteraction has made the buttons, as
		/// DoFirstLoadSequence does.
		/// </summary>
		private void SetSpriteAlphas()
		{
			if (mMessageSpr != null)
			{
				mMessageSpr.alpha = mAlpha;
			}
			if (mCustomiseSpr != null)
			{
				mCustomiseSpr.alpha = mAlpha;
			}
			if (mLeftMenuSpr != null)
			{
				mLeftMenuSpr.alpha = mAlpha;
			}
			if (mHelpButtonSpr != null)
			{
				mHelpButtonSpr.alpha = mAlpha;
			}
			if (mCaptureButton != null)
			{
				mCaptureButtonSpr.alpha = mAlpha;
			}
		}

		/// <summary>
		/// The name given here is what ButtonCB switches on. Each button gets ButtonCB as its
		/// release callback unless the caller replaces it.
		/// </summary>
		private GameObject AddHomeButton(string name, GameObject prefab, Vector3 pos)
		{
			GameObject obj = Instantiate(prefab) as GameObject;
			obj.name = name;
			obj.transform.parent = mUIMan.Root.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = pos;
			obj.GetComponent<CustomButton>().PressReleasedCallBack = new CustomButtonCB(ButtonCB);
			return obj;
		}

		// --------------------------------------------------------------- Gesture Handling

		public void OnDragged(DragGesture gesture)
		{
			// Ignores drags while a notification button is active or the UI is busy. Otherwise it
			// selects horizontal mode and updates the yaw.
			if (NotificationsData.Instance.buttonActive)
			{
				return;
			}
			if (mUIMan.IsBusy())
			{
				return;
			}

			SetModifiers(mActiveObj, MODIFIER_TRANS_X);

			{
				HandleDragGestureForItemPreview(gesture);
			}
		}

		/// <summary>
		/// Stores the flags that HandleDragGestureForItemPreview tests.
		/// </summary>
		private void SetModifiers(GameObject parentObj, int mods)
		{
			mModifier = mods;
		}

		/// <summary>
		/// Turns horizontal drag into yaw. For example, deltaMove.x = 50 moves the yaw by -50*0.6 =
		/// -30 degrees, from 0 to -30, and it is clamped at ±180. Setting mDranevikDragRotating
		/// pauses the easing in UpdateDranevikRotation.
		/// </summary>
		private void HandleDragGestureForItemPreview(DragGesture gesture)
		{

			// Disable dragging if tutorial overlay it's active
			if(mHelpOverlayObj != null)
			{
				if(mHelpOverlayObj.activeSelf)
				{
					return;
				}
			}
			// Horizontal dragging rotates Dranevik
			bool bRotationMode = ((mModifier & MODIFIER_TRANS_X) != 0);

			Vector2 deltaMove = gesture.DeltaMove;

			if (bRotationMode)
			{
				const float rotateX = 0.6f;
				mDranevikRotationY = Mathf.Clamp(mDranevikRotationY - deltaMove.x * rotateX, -180f, 180f);
				mDranevikDragRotating = true;
			}
		}

		/// <summary>
		/// Runs every frame. Once no touches remain, the drag ends and the target resets to 0, then
		/// Lerp eases the yaw back. For example, at speed 10 with a 0.016 s frame the factor is
		/// 0.16, so -30 becomes -25.2. The yaw is applied to Dranevik every frame.
		/// </summary>
		private void UpdateDranevikRotation()
		{
			// Disable dragging if tutorial overlay it's active
			if(mHelpOverlayObj != null)
			{
				if(mHelpOverlayObj.activeSelf)
				{
					// Make sure it continues to rotate even if the mouse is held down
					mDranevikDragRotating = false;
					// An active help overlay forces the return to forward even while a finger is
					// held down.
					mDranevikTargetRotationY = 0;
				}
			}

			if (FingerGestures.Touches.Count == 0)
			{
				if (mDranevikDragRotating)
				{
					mDranevikTargetRotationY = 0;
				}
				mDranevikDragRotating = false;
			}

			if (!mDranevikDragRotating)
			{
				mDranevikRotationY = Mathf.Lerp(mDranevikRotationY, mDranevikTargetRotationY, Time.deltaTime * mDranevikRotationSpeed);
			}
			Dranevik.Instance.gameObject.transform.localRotation = Quaternion.Euler(0, mDranevikRotationY, 0);

		}

		/// <summary>
		/// Static, so other screens can call it. It does nothing when the banner is disabled or not
		/// yet created.
		/// </summary>
		public static void ShowBanner()
		{
			if(bannerView != null && bannerAdvertEnabled == true)
			{
				bannerView.Show();
			}
		}

		public static void HideBanner()
		{
			if(bannerView != null && bannerAdvertEnabled == true)
			{
				bannerView.Hide();
			}
		}

		/// <summary>
		/// Static entry point used from notifications. It either opens the profile menu or starts
		/// the customise scene the same way ButtonCB's CustomiseButton case does, then hides the
		/// banner and reports the destination.
		/// </summary>
		public static void ButNotif(bool customiseScene)
		{
			string destString = string.Empty;

			
			if(customiseScene == false)
			{
				// Open Profile Menu
				UIManager.Instance.RightMenu.Open(false);

				destString = "Profile";
			}
			else
			{
				// Else customisting char
				UIManager.Instance.CloseDranevikDoors(false);
				Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
				Manager.Instance.sessionMan.SubScene = (int)CustomiseScene.eSelect;

				destString = "Customise";
			}
			HideBanner();
			Messenger<string>.Broadcast(EventData.EventHierarchy[(int)EventData.EVENT_ID.ANALYTICS_LOCATION_UPDATE], destString);
		}

		/// <summary>
		/// Dispatches on the object name set by AddHomeButton and then reports destinationString.
		/// It is reset to null first, so an unmatched name broadcasts null.
		/// </summary>
		private void ButtonCB(GameObject obj, string data)
		{
			destinationString = null;
			switch (obj.name)
			{
				case "MessageButton":
					mUIMan.CustomMenu1.Open(false);
					destinationString = "Communicate";
					mUIMan.mUIState = UIManager.eState.Home_Go;
					HideBanner();
					break;
				case "CustomiseButton":
				mUIMan.CloseDranevikDoors(false);
					Manager.Instance.sessionMan.RequestState = AppState.eCustomise;
					Manager.Instance.sessionMan.SubScene = (int)CustomiseScene.eSelect;
					destinationString = "Customise";
					HideBanner();

					if(Notifications_ON == true && NotificationsData.tutorials_ON == false)
					{
						HideNotificitons(hideType.hideAll);
					}
					break;
				case "LeftMenuButton":
					Manager.Instance.uiMan.ResetBackExit(false);

					mUIMan.LeftMenu.SetTitle("kTitleHome");
					mUIMan.LeftMenu.Open(false);
					destinationString = "Navigate";
					HideBanner();
					break;
				case "RightMenuButton":
				    if (AfterLoadCB != null)
				    {
				          AfterLoadCB();
			        }
					Manager.Instance.uiMan.ResetBackExit(false);

					mUIMan.RightMenu.Open(false);
					
					destinationString = "Profile";
					HideBanner();
					break;
				case "PoseButton":
					DoNextPose();
					destinationString = "Pose";
					break;
				// Reached from CaptureButtonUp's tap branch.
				case "CaptureButton":
					// This is a Send/Save to Device button :)
					Manager.Instance.uiMan.ResetBackExit(false);
				
					DoCapture();
					destinationString = "Capture";
					break;
				// The full-screen button sits under the others, so a tap anywhere else counts as a
				// pose request.
				case "FullscreenButton":
					DoNextPose();
					destinationString = "Pose";
					break;
				default:
					break;
			}
			if (bDebug)
			{
				VLog.log("Interaction ButtonCB: {0}", destinationString);
			}
			Messenger<string>.Broadcast(EventData.EventHierarchy[(int)EventData.EVENT_ID.ANALYTICS_LOCATION_UPDATE], destinationString);
		}

		/// <summary>
		/// Same steps as ButtonCB's RightMenuButton case, for the gem and currency buttons found in
		/// the scene.
		/// </summary>
		private void EnterProfile(GameObject obj, string data)
		{
            if (AfterLoadCB != null)
           {
                AfterLoadCB();
           }
            Manager.Instance.uiMan.ResetBackExit(false);

			Manager.Instance.uiMan.RightMenu.Open(false);
					
			destinationString = "Profile";
			HideBanner();

			Messenger<string>.Broadcast(EventData.EventHierarchy[(int)EventData.EVENT_ID.ANALYTICS_LOCATION_UPDATE], destinationString);
		}

		/// <summary>
		/// showNotif moves NotifGrid to local (0, 220). hideAll and showTut both move it to world
		/// (0, -200).
		/// </summary>
		public enum hideType
		{
			showNotif,
			hideAll,
			showTut
		}

		/// <summary>
		/// Unsubscribes itself before acting, so a call from the HideNotCB event runs once, and a
		/// direct call also ends the subscription. It needs mNotificationsPrefab to have been set
		/// by CreateNotifications.
		/// </summary>
		void HideNotificitons(hideType type)
		{
			HideNotCB -= HideNotificitons;
			switch (type)
			{
				case hideType.showNotif:
					//show notification banner (ignore tutorials)
					mNotificationsPrefab.transform.FindChild("NotifGrid").transform.localPosition = new Vector2(0, 220);

					break;
				case hideType.hideAll:
					//hide buttons for tuts and notifs
					mNotificationsPrefab.transform.FindChild("NotifGrid").transform.position = new Vector2(0, -200);
					break;
				case hideType.showTut:
					//hide all, show tut banner
					mNotificationsPrefab.transform.FindChild("NotifGrid").transform.position = new Vector2(0, -200);
					break;
				default:
					break;
			}
		}

		private void PopUpCB(GameObject obj, string data)
		{
			mUIMan.PopOff();
		}

		// ------------------------------------------------------------------ State Change Events

		override public void OnLeaveState (AppState prevState)
		{
			// When leaving home, it freezes the fade, moves the notification grid away and
			// destroys what InitInteraction created. The notifications panel is not destroyed, so
			// CreateNotifications can find it again by name.
			switch (prevState)
			{
				case AppState.eHome:
					// Fade all the nav buttons out
					mDoAlpha = false;

					if(Notifications_ON == true && NotificationsData.tutorials_ON == false)
					{
						HideNotificitons(hideType.hideAll);
					}

					// Destroy the nav buttons
					Destroy(mMessageButton);
					Destroy(mCustomiseButton);
					Destroy(mLeftMenuButton);
					Destroy(mCaptureButton);
					Destroy(mFullscreenButton);

					Destroy(mHelpObj);
					Destroy(mScreenFlash);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Each entry into eHome rebuilds the screen, which matches the destroys in OnLeaveState.
		/// </summary>
		override public void OnStateChange(AppState prevState, AppState newState)
		{
			switch (newState)
			{
				case AppState.eHome:
					{
						InitInteraction();
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Throttles pose requests. For example, with the last pose at 5.0, a tap at 5.2 (a gap of
		/// 0.2) is dropped and a tap at 5.4 is accepted. mLastPoseTime &gt; 0 lets the first
		/// request through.
		/// </summary>
		private void DoNextPose()
		{
			if (bDebug)
			{
				VLog.log("DoNextPose");
			}

			// Make sure we give Dranevik time to finish a few animations
			float timeFromLastPose = Time.time - mLastPoseTime;
			if (mLastPoseTime > 0.0f && timeFromLastPose > 0.0f && timeFromLastPose < MinTimeBetweenPoses)
			{
				if (bDebug)
				{
					VLog.log("Can't Do Next Pose! - Cur: {0}, Last: {1}, Diff: {2}", Time.time, mLastPoseTime, timeFromLastPose);
				}

				return;
			}

			mLastPoseTime = Time.time;
			mInPose = true;

			// Subscribes once per accepted pose, and HandlePoseCompleted removes one subscription
			// each time a pose completes.
			DranevikIdle.poseCompletedEvent += HandlePoseCompleted;

			DranevikAnimation vma = Dranevik.Instance.GetAnim();
			if (vma != null)
			{
				vma.DoNextPose();
			}
		}

		private void HandlePoseCompleted()
		{
			if (bDebug)
			{
				VLog.log("Pose Completed");
			}
			DranevikIdle.poseCompletedEvent -= HandlePoseCompleted;
			mInPose = false;
		}

		/// <summary>
		/// Hides the buttons at once and freezes the fade, so Update cannot bring them back before
		/// the screen is read. Then it starts the screenshot coroutine.
		/// </summary>
		private void DoCapture()
		{
			if (bDebug)
			{
				VLog.log("Do Capture");
			}

			// Pause Anythign that could get in the way
			Pause();

			// Hide Action Icons
			mAlpha = 0.0f;
			mDoAlpha = false;
			SetSpriteAlphas();

			// Save screen capture to file
			StartCoroutine(DoScreenshot());
		}

		/// <summary>
		/// Shows the flash, hides the notifications panel and waits two frame ends. It fades the
		/// flash for 0.2 s, turns it off, and waits 0.1 s plus a frame end so the flash has been
		/// redrawn at alpha 0. Then it reads the whole screen. Busy stays true until the frame
		/// after export, and then the buttons and panel come back.
		/// </summary>
		private IEnumerator DoScreenshot()
		{
			mFlashState = FLASH_STATE.FLASH_STATE_START;

			if(mNotificationsPrefab != null)
			{
				mNotificationsPrefab.SetActive(false);
			}

			// Wait for frame to ensure we get the right render buffer
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			mFlashState = FLASH_STATE.FLASH_STATE_FADE_DOWN;
			yield return new WaitForSeconds(0.2f);
			mFlashState = FLASH_STATE.FLASH_STATE_OFF;

			yield return new WaitForSeconds(0.1f);

			yield return new WaitForEndOfFrame();

			SetExportFile();

			// Export Texture to File

			var width = Screen.width;
			var height = Screen.height;

			var tex = new Texture2D(width, height, TextureFormat.RGB24, false);

			// Read screen contents into the texture
			tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
			tex.Apply();

			// Stop gettin any input from user
			Manager.Instance.uiMan.Busy = true;
			ExportTextureToFile(exportFileName, tex);
			Destroy(tex);

			// Wait for screenshot to finish
			yield return new WaitForEndOfFrame();

			// Resume input from user
			Manager.Instance.uiMan.Busy = false;

			// Show Action Icons
			mAlpha =  4.0f;
			mDoAlpha = true;
			mCaptureButtonSpr.color = Color.white;
			SetSpriteAlphas();
			mNotificationsPrefab.SetActive(true);
			// The tour's card went with the panel: it shows again.
			if (NotificationsData.tutorials_ON)
			{
				TutorialNotification.instance.GetTutNotification(NotificationsData.Instance.tutorialStage);
			}
		}

		/// <summary>
		/// On Android, the folder goes under the native pictures directory. Elsewhere it is under
		/// persistentDataPath, for example &lt;persistentDataPath&gt;/DranevikExported/Dranevik.
		/// The directory is created if needed, and the extension is added later by
		/// ExportTextureToFile.
		/// </summary>
		private void SetExportFile()
		{
			realFolderName = string.Empty;

			if (Application.platform == RuntimePlatform.Android)
			{
				realFolderName = CallNative.GetPicturesDir() + "/" + exportFolderName;
				if (bDebug)
				{
					VLog.log("Postcards - PicturesDir: {0}", realFolderName);
				}
			}

			if (realFolderName == string.Empty)
			{
				realFolderName = Application.persistentDataPath + "/" + exportFolderName;
			}

			Directory.CreateDirectory(realFolderName);
			exportFileName = realFolderName + "/" + dranevikImageName;

			// Make sure we use forward slashes on Windows
			exportFileName = exportFileName.Replace("\\", "/");
		}

		/// <summary>
		/// Encodes the texture, picks an unused name, writes the bytes, and asks the Android
		/// gallery to rescan the file. Then it shows the success popup. Any exception shows an
		/// error popup instead, with the same FinishExportCB, so both paths end in Resume.
		/// </summary>
		private void ExportTextureToFile(string fileName, Texture2D tex)
		{
			try
			{
				byte[] bytes = null;
				// Export Texture / PNG
				if (fileType.ToLower().EndsWith(".png"))
				{
					bytes = tex.EncodeToPNG();
				}
				else
				{
					bytes = tex.EncodeToJPG();
				}
				int index = 1;
				// The loop keeps the directory and base name and appends 1, 2, 3… to the full path
				// until no file with that name plus fileType exists, so earlier captures are never
				// overwritten. Example: if Dranevik.jpg exists, the next try is
				// <folder>/Dranevik1.jpg.
				string fileNameWithNoExt = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fileName);
				while (File.Exists(fileNameWithNoExt + fileType))
				{
					fileNameWithNoExt = fileName + index;
					index++;
				}
				exportFileName = fileNameWithNoExt + fileType;

				if (bDebug)
				{
					VLog.log("Writing Dranevik Image File: {0}", exportFileName);
				}

				File.WriteAllBytes(exportFileName, bytes);

				if (Application.platform == RuntimePlatform.Android)
				{
					CallNative.RefreshGallery(exportFileName);
				}

				FinishExport();
			}
			catch (Exception e)
			{
				VLog.error("ExportTextureToFile Error: {0}", e);
				Manager.Instance.uiMan.CreateOneButtonPopUp(Localization.Get("kError"), e.Message, Localization.Get("kOK"), new CustomButtonCB(FinishExportCB), null, null);
			}
		}

		/// <summary>
		/// Shows the Close / View Image popup. FinishExportCB treats Button2 as View Image.
		/// </summary>
		private void FinishExport()
		{
			if (bDebug)
			{
				VLog.log("Finished Exporting Dranevik Image File: {0}", exportFileName);
			}

			Manager.Instance.uiMan.CreateTwoButtonPopUp(Localization.Get("kDranevikExportTitle"), Localization.Get("kDranevikExportMessage"), Localization.Get("kClose"), Localization.Get("kViewImage"), new CustomButtonCB(FinishExportCB), null, null, false);
			var bordergameobj = GameObject.Find ("Box/TwoButtons/Button1");
			var buttonback = bordergameobj.GetComponent<CustomButton> ();
		}

		public void FinishExportCB(GameObject obj, string data)
		{
			if (bDebug)
			{
				VLog.log("FinishExportCB Obj Name: {0}", obj.name);
			}
			Manager.Instance.uiMan.PopOff();

			if (obj.name == "Button2" && Application.platform == RuntimePlatform.Android)
			{
				CallNative.ViewImage("file://" + exportFileName);
			}
			Resume();
		}

		// ---------------------------------------------------------- Pause and Resume
		private void Pause()
		{
		}

		private void Resume()
		{
		}

		/// <summary>
		/// Runs every frame. START holds the flash at 1, and OFF holds it at 0. FADE_DOWN subtracts
		/// speed*deltaTime, about 4/60 = 0.067 per frame at 60 fps, and never lets the alpha go
		/// below 0.
		/// </summary>
		private void UpdateScreenFlash()
		{
			switch (mFlashState)
			{
				default:
				case FLASH_STATE.FLASH_STATE_NONE:
					// Do nothing
					break;
				case FLASH_STATE.FLASH_STATE_OFF:
					mScreenFlashSpr.alpha = 0.0f;
					break;
				case FLASH_STATE.FLASH_STATE_START:
					mScreenFlashSpr.alpha = 1.0f;
					if (bDebug)
					{
						VLog.log("Screen Flash Start");
					}
					break;
				case FLASH_STATE.FLASH_STATE_FADE_DOWN:
					mScreenFlashSpr.alpha -= (SCREEN_FLASH_SPEED * Time.deltaTime);
					if (mScreenFlashSpr.alpha < 0.0f)
					{
						mScreenFlashSpr.alpha = 0.0f;
					}
					if (bDebug)
					{
						VLog.log("Screen Flash Fade Down - Aplha {0}", mScreenFlashSpr.alpha);
					}
					break;
			}
		}
	}
}
