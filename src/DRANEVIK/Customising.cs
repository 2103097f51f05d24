/*
 * Runs the avatar customising screen: it holds the screen's colour palettes, step lists and
 * per-step selection state, and drives its lifecycle. Awake snapshots the profile's avatar data,
 * wallpaper and profile data, and SetUp builds the top bar, bottom bar and full-screen button
 * before starting the CreateAll coroutine. Each frame, Update switches to whatever step was put in
 * mRequestSequence once the UI manager is idle, fades the swipe arrows and turns the avatar.
 * Terminate puts the old wallpaper back if the screen was left while still active, then destroys
 * the UI. SelectSequence and SelectSequence2 switch steps by finding a top-bar icon and feeding it
 * to ButtonCB.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DRANEVIK
{
	public partial class Customising : MonoBehaviour
	{
		/// <summary>
		/// Compile-time switch, fixed at false here; it sits apart from the runtime pair
		/// mRestrictProgression and mRestrictIndex.
		/// </summary>
		private const bool bCreationProgressionRestriction = false;

		/// <summary>
		/// Bit flags that are ORed into mModifier, so one int can carry several at once; for
		/// example MODIFIER_TRANS_X | MODIFIER_ROTATION gives 0x5.
		/// </summary>
		private const int MODIFIER_TRANS_X = 0x1;
		private const int MODIFIER_TRANS_Y = 0x2;
		private const int MODIFIER_ROTATION = 0x4;
		private const int MODIFIER_SCALE = 0x8;

		private const int botBarItems = 14;

		private static bool bDebug = false;
		private static bool bUseDefaultDranevik = false;

		/// <summary>
		/// Index values for the background sources.
		/// </summary>
		private int BG_CAMERA = 0;
		private int BG_LIBRARY = 1;
		private int BG_ALBUM = 2;

		[System.NonSerialized]
		public static Customising Instance;
		public static int newSlot = -1;

		[SerializeField]
		private BGStruct[] BGInfo;		

		[SerializeField]
		private GameObject[] ScreenPrefabs;
		[SerializeField]
		private GameObject[] CusPrefabs;

		[SerializeField] private GameObject CameraRoot;

		[SerializeField] private UILabel debugLabel;
		[SerializeField] private UILabel debugLabel2;

		/// <summary>
		/// Sized 24 to match mSelection and mMaxSelection.
		/// </summary>
		private string[] cusTitles = new string[24];

		/// <summary>
		/// Static events, so subscribers stay attached across instances until they remove
		/// themselves.
		/// </summary>
		public static event System.Action<eCustomiseSequences> customiseHead;
		public static event System.Action<eCustomiseSequences> customiseBody;
		public static event System.Action<eCustomiseSequences> customiseFull;
		public static event System.Action<eCustomiseSequences> customiseBackground;
		public static event HideNotCustDel HideNotCustCB;

		private Texture mCustomBG = null;

		/// <summary>
		/// Ordered step list for first-time avatar creation, running from the start screen through
		/// sex choice and randomising to the final scene and sign-up steps.
		/// </summary>
		private eCustomiseSequences[] CreationSequence = new eCustomiseSequences[]{
			eCustomiseSequences.Start,
			eCustomiseSequences.Sex,
			eCustomiseSequences.Randomise,
			eCustomiseSequences.Chin,
			eCustomiseSequences.Hair,
			eCustomiseSequences.Skin,
			eCustomiseSequences.FacialHair,
			eCustomiseSequences.Freckles,
			eCustomiseSequences.Nose,
			eCustomiseSequences.Eyes,
			eCustomiseSequences.EyeBrows,
			eCustomiseSequences.Mouth,
			eCustomiseSequences.Ears,
			eCustomiseSequences.Glasses,
			eCustomiseSequences.Body,
			eCustomiseSequences.Scene,
			eCustomiseSequences.SignUp
		};

		/// <summary>
		/// Editing steps for a male avatar; the female list below has the same order except
		/// EyeShadow takes the place of FacialHair.
		/// </summary>
		private eCustomiseSequences[] CustomiseSequenceM = new eCustomiseSequences[]{
			eCustomiseSequences.Chin,
			eCustomiseSequences.Hair,
			eCustomiseSequences.Skin,
			eCustomiseSequences.FacialHair,
			eCustomiseSequences.Freckles,
			eCustomiseSequences.Nose,
			eCustomiseSequences.Eyes,
			eCustomiseSequences.EyeBrows,
			eCustomiseSequences.Mouth,
			eCustomiseSequences.Ears,
			eCustomiseSequences.Glasses,
			eCustomiseSequences.Body
		};
		
		private eCustomiseSequences[] CustomiseSequenceF = new eCustomiseSequences[]{
			eCustomiseSequences.Chin,
			eCustomiseSequences.Hair,
			eCustomiseSequences.Skin,
			eCustomiseSequences.EyeShadow,
			eCustomiseSequences.Freckles,
			eCustomiseSequences.Nose,
			eCustomiseSequences.Eyes,
			eCustomiseSequences.EyeBrows,
			eCustomiseSequences.Mouth,
			eCustomiseSequences.Ears,
			eCustomiseSequences.Glasses,
			eCustomiseSequences.Body,
		};
		
		/// <summary>
		/// The single-step lists let every mode share the same array-driven code held in mSeq.
		/// </summary>
		private eCustomiseSequences[] WardrobeSequence = new eCustomiseSequences[]{
			eCustomiseSequences.Wardrobe
		};

		private eCustomiseSequences[] BackGroundSequence = new eCustomiseSequences[]{
			eCustomiseSequences.BackGround
		};

		private eCustomiseSequences[] SlotSequence = new eCustomiseSequences[]{
			eCustomiseSequences.Slots
		};

		private eCustomiseSequences[] ChangeSexSequence = new eCustomiseSequences[]{
			eCustomiseSequences.ChangeSex
		};
		
		/// <summary>
		/// mSequenceNo is the step on screen, and mRequestSequence is a pending change that Update
		/// applies and then resets to None.
		/// </summary>
		private eCustomiseSequences mSequenceNo = eCustomiseSequences.None;
		private eCustomiseSequences mRequestSequence = eCustomiseSequences.None;
		private eCustomiseSequences currentScreen = eCustomiseSequences.None;

		/// <summary>
		/// Awake seeds this stack with None, so it starts with one entry at the bottom.
		/// </summary>
		private Stack<eCustomiseSequences> backButtonStack = null;

		/// <summary>
		/// Raised only around the ButtonCB call in SelectSequence and SelectSequence2.
		/// </summary>
		private bool backButtonRunning = false;

		private eCustomiseSequences[] mSeq = null;
		
		/// <summary>
		/// Indexed by (int)eCustomiseSequences; Update reads the current step's entry to decide
		/// which swipe arrows stay lit.
		/// </summary>
		private int[] mSelection = new int[24];
		
		/// <summary>
		/// Per-step option count, indexed the same way as mSelection; the right arrow fades once
		/// the selection reaches this value minus one.
		/// </summary>
		private int[] mMaxSelection = new int[24];
		
		private Color mColor = new Color(1,1,1,1);
		
		private UIPanel mPanel = null;
		
		private CameraManager mCamMan;
				
		private float mSwipePanMaxH = 0;
		private float mSwipePanMinH = 0;
						
		private GameObject mDotBarObj;
		
		private bool mWaitDrag = false;

		private UIManager mUIMan = null;
		private Transform mUIParent;
		
		private int mSeqIndex = 0;

		private GameObject mTopBar = null;
		private GameObject mBotBar = null;

		private GameObject mRotateRightButton = null;
		private GameObject mRotateLeftButton = null;

		private Transform mTopBarIndicatorT = null;
		
		private GameObject mFullScreenPreviewObj = null;
		
		private GameObject mWardrobeBar = null;
		
		private GameObject mHelp = null;
		private GameObject mHelpOverlay = null;
		
		private UILabel mTitleText = null;
		
		private Transform mCategoryHighlightT = null;
		private Transform mColourHighlightT = null;
		
		private string[] WardobeBarIcons = new string[5] { "Icon1_Head", "Icon2_Torso", "Icon3_Hands", "Icon4_Legs", "Icon5_Feet" };
		private string[] TopBarIcons = new string[5] { "Icon1_Customise", "Icon2_Wardrobe", "Icon3_Background", "Icon5_Slots", "Icon6_Exit" };

		/// <summary>
		/// When set, Update takes the rotation from this slider and ignores the rotate buttons.
		/// </summary>
		public UISlider mRotateSlider = null;
		private bool mRotatePixels = false;
		private bool mLoadingCustomBG = false;

		private Color mColourNotSelected = new Color(0.89f, 0.94f, 0.99f);
		private Color mColourSelected = new Color(0.2f, 0.28f, 0.36f);
		
		private bool mCreating = false;
		private UISprite mToggleSpr;

		/// <summary>
		/// Holds MODIFIER_* bits, combined as shown above.
		/// </summary>
		private int mModifier = 0;

		private Color[] mColourList = null;

		private UISprite mLeftSwipeSpr;
		private UISprite mRightSwipeSpr;
		private CustomButton mLeftSwipeBtn;
		private CustomButton mRightSwipeBtn;


		private float mNoseModY;
		private float mChinModX;
		private float mChinModY;

		private float mBackOutAlpha;

		private GameObject mColorTableObj = null;

		private GameObject mActiveObj = null;

		private bool bFinishedLoadingAvatar = false;

		private GameObject mRandomiserScreenGO = null;
		private GameObject mSexScreenGO = null;

		private UIWidget mRandomiserWidget = null;
		private UILabel mRandomiserLabel = null;
		private UISprite mRandomiserCircleSpr = null;

		private eRandSequence mRandSeq;
		private float mRandTimer = 0;
		private int mRandTextSeq = 0;
		private int mRandDranevikNum = 0;
		private int mRandDranevikMax = 6;

		private Stack<int> mRandomDranevikStack = null;

		private bool mActive = false;
		
		private Sex mSexChosen;
		
		private float mEyeShadowAlpha;

		private bool mAllCreated = false;
		private bool mRestrictProgression = false;
		private int mRestrictIndex = 0;

		private bool mChangingSex = false;
		private Sex mNewSex;
		private UILabel mChangeSexInfoLabel;

		private int mNewSlot = -1;

		private ProfileData mProfileDataPrev;
		private SettingsData mSettingsDataPrev;

		/// <summary>
		/// mDranevikDesiredRotationY is the target that Update moves with the buttons or the
		/// slider, and UpdateDranevikRotation consumes it.
		/// </summary>
		private float mDranevikRotationY = 0;
		private float mDranevikTargetRotationY = 0;
		private float mDranevikRotationSpeed = 10;
		private bool mDranevikDragRotating = false;
		private float mDranevikDesiredRotationY = 0;
		/// <summary>
		/// HideUI clears this flag.
		/// </summary>
		private bool mVeemeeeButtonRotation = true;
		private bool mRotateLeft = false;
		private bool mRotateRight = false;

		private bool mCamActive = false;

		/// <summary>
		/// Awake stores these as snapshots of the state before customising; Terminate writes
		/// mPrevBackground back if the screen is left while still active.
		/// </summary>
		private DranevikData mPrevVemeeData = null;
		private int mPrevBackground = -1;

		private string assetLoading = string.Empty;

		private bool mClickedBackground = false;
		public static bool createdLoginScreen = false;
		public static bool tutCustAdded = false;
		
		private int mCurAppSlide = 1;
		private int mNumAppSlides = 5;

		private List<GameObject> mAppSlides = new List<GameObject>();

		private GameObject googleButton;
		private GameObject facebookButton;

		/// <summary>
		/// Colour tables for the editable features; each one is a fixed list of Color values, kept
		/// in code.
		/// </summary>
		private Color[] skinColours = { 
			new Color(1f, 1f, 1f),
			new Color(1f, 1f, 0.933f),
			new Color(0.978f, 0.978f, 0.827f),
			new Color(0.853f, 0.853f, 0.709f),
			new Color(0.904f, 0.839f, 0.758f),
			new Color(0.824f, 0.731f, 0.618f),
			new Color(0.75f, 0.662f, 0.485f),
			new Color(0.75f, 0.619f, 0.485f),
			new Color(0.618f, 0.508f, 0.427f),
			new Color(0.5f, 0.397f, 0.353f),
			new Color(0.426f, 0.323f, 0.27f),
			new Color(0.412f, 0.31f, 0.221f),
			new Color(0.316f, 0.229f, 0.163f),
			new Color(0.279f, 0.224f, 0.181f),
			new Color(0.271f, 0.204f, 0.125f),
			new Color(0.191f, 0.145f, 0.11f),
			new Color(0.77f, 0f, 0f),
			new Color(0f, 0.81f, 0.07f),
			new Color(1f, 0.54f, 0.97f),
			new Color(0.64f, 0.87f, 1f),
			new Color(0.35f, 0.41f, 1f),
			new Color(0f, 0.09f, 1f),
			new Color(0.44f, 0f, 0.6f),
			new Color(0.94f, 1f, 0f),
			new Color(0.53f, 0.49f, 0f)
		};
		
		private Color[] hairColours = { 
			new Color(0.875f, 0.933f, 1f),
			new Color(0.72f, 0.76f, 0.82f),
			new Color(0.55f, 0.58f, 0.63f),
			new Color(1f, 0.929f, 0.78f),
			new Color(1f, 0.89f, 0.64f),
			new Color(0.98f, 0.84f, 0.57f),
			new Color(1f, 0.84f, 0.5f),
			new Color(0.83f, 0.69f, 0.37f),
			new Color(0.89f, 0.75f, 0.46f),
			new Color(0.77f, 0.61f, 0.43f),
			new Color(0.5f, 0.3f, 0.17f),
			new Color(0.39f, 0.22f, 0.15f),
			new Color(0.24f, 0.06f, 0f),
			new Color(0, 0, 0.04f),
			new Color(1, 0.43f, 0.18f),
			new Color(0.78f, 0.31f, 0.1f),
			new Color(0.6f, 0.15f, 0.07f),
			new Color(0.4f, 0.06f, 0f),
			new Color(0.18f, 0f, 0f),
			new Color(0.91f, 0.13f, 0f),
			new Color(0f, 0.66f, 0.2f),
			new Color(0f, 0.42f, 0.83f),
			new Color(0f, 0.43f, 0.98f),
			new Color(1f, 0f, 0.97f)
		};

		private Color[] facialHairColours = { 
			new Color(0.875f, 0.933f, 1f),
			new Color(0.72f, 0.76f, 0.82f),
			new Color(0.55f, 0.58f, 0.63f),
			new Color(1f, 0.929f, 0.78f),
			new Color(1f, 0.89f, 0.64f),
			new Color(0.98f, 0.84f, 0.57f),
			new Color(1f, 0.84f, 0.5f),
			new Color(0.83f, 0.69f, 0.37f),
			new Color(0.89f, 0.75f, 0.46f),
			new Color(0.77f, 0.61f, 0.43f),
			new Color(0.5f, 0.3f, 0.17f),
			new Color(0.39f, 0.22f, 0.15f),
			new Color(0.24f, 0.06f, 0f),
			new Color(0, 0, 0.04f),
			new Color(1, 0.43f, 0.18f),
			new Color(0.78f, 0.31f, 0.1f),
			new Color(0.6f, 0.15f, 0.07f),
			new Color(0.4f, 0.06f, 0f),
			new Color(0.18f, 0f, 0f),
			new Color(0.91f, 0.13f, 0f),
			new Color(0f, 0.66f, 0.2f),
			new Color(0f, 0.42f, 0.83f),
			new Color(0f, 0.43f, 0.98f),
			new Color(1f, 0f, 0.97f)
		};
		
		private Color[] mouthColours = { 
			new Color(1f, 0.87f, 0.85f),
			new Color(1f, 0.82f, 0.8f),
			new Color(1f, 0.77f, 0.73f),
			new Color(1f, 0.76f, 0.68f),
			new Color(1f, 0.8f, 0.63f),
			new Color(1f, 0.75f, 0.6f),
			new Color(1f, 0.72f, 0.59f),
			new Color(1f, 0.71f, 0.66f),
			new Color(1f, 0.7f, 0.52f),
			new Color(0.9f, 0.6f, 0.41f),
			new Color(0.68f, 0.48f, 0.37f),
			new Color(0.59f, 0.4f, 0.32f),
			new Color(0.53f, 0.33f, 0.22f),
			new Color(0.51f, 0.35f, 0.28f),
			new Color(0.4f, 0.25f, 0.18f),
			new Color(0.38f, 0.23f, 0.17f),
			new Color(0.32f, 0.23f, 0.15f),
			new Color(0.23f, 0.17f, 0.13f),
			new Color(1, 1, 1),
			new Color(1, 0.447f, 0.243f),
			new Color(0.984f, 0.392f, 0.478f),
			new Color(0.706f, 0.337f, 0.392f),
			new Color(0.647f, 0.318f, 0.569f),
			new Color(1f, 0.353f, 0.847f),
			new Color(1f, 0, 0.89f),
			new Color(0.757f, 0f, 0.675f),
			new Color(0.475f, 0.22f, 1),
			new Color(0.404f, 0f, 0.706f),
			new Color(1, 0, 0),
			new Color(0.706f, 0, 0f),
			new Color(0.369f, 0f, 0.176f),
			new Color(0.075f, 0f, 0.647f),
			new Color(0f, 0f, 0),
			new Color(0, 0.627f, 1),
			new Color(0.063f, 0.824f, 0)
		};
		
		
		private Color[] eyeColours = { 
			new Color(0.96f, 1, 0.99f),
			new Color(0.8f, 1, 0.99f),
			new Color(0.647f, 0.82f, 0.79f),
			new Color(0.51f, 0.66f, 0.64f),
			new Color(0.697f, 0.818f, 0.919f),
			new Color(0.514f, 0.737f, 1),
			new Color(0f, 0.752f, 1),
			new Color(0.375f, 0.534f, 1),
			new Color(0.627f, 0.5f, 0.96f),
			new Color(0.253f, 0.765f, 0.722f),
			new Color(0.052f, 0.524f, 0.544f),
			new Color(0.45f, 0.58f, 0.36f),
			new Color(0.34f, 0.6f, 0.17f),
			new Color(0.026f, 0.867f, 0.38f),
			new Color(0, 0.61f, 0.257f),
			new Color(0.225f, 0.485f, 0.27f),
			new Color(0.596f, 0.498f, 0.09f),
			new Color(0.831f, 0.411f, 0.257f),
			new Color(0.64f, 0.312f, 0.014f),
			new Color(0.545f, 0.216f, 0f),
			new Color(0.361f, 0.125f, 0f),
			new Color(0, 0, 0f),
			new Color(1, 0, 0)
		};
		
		private Color[] eyeShadowColours = { 
			new Color(0.612f, 0.969f, 1f),
			new Color(0.376f, 0.949f, 1f),
			new Color(0.992f, 0.565f, 1f),
			new Color(0.486f, 0.573f, 0.824f),
			new Color(0.584f, 0.408f, 0.588f),
			new Color(0.333f, 0.62f, 0.38f),
			new Color(0.839f, 0.278f, 0.278f),
			new Color(0.447f, 0.137f, 0),
			new Color(0.22f, 0.412f, 0.255f),
			new Color(0.153f, 0.227f, 0.169f),
			new Color(0.361f, 0.169f, 0.29f),
			new Color(0.188f, 0.227f, 0.337f),
			new Color(0, 0, 0),
		};

		private Color[] eyeBrowColours = { 
			new Color(0.875f, 0.933f, 1f),
			new Color(0.72f, 0.76f, 0.82f),
			new Color(0.55f, 0.58f, 0.63f),
			new Color(1f, 0.929f, 0.78f),
			new Color(1f, 0.89f, 0.64f),
			new Color(0.98f, 0.84f, 0.57f),
			new Color(1f, 0.84f, 0.5f),
			new Color(0.83f, 0.69f, 0.37f),
			new Color(0.89f, 0.75f, 0.46f),
			new Color(0.77f, 0.61f, 0.43f),
			new Color(0.5f, 0.3f, 0.17f),
			new Color(0.39f, 0.22f, 0.15f),
			new Color(0.24f, 0.06f, 0f),
			new Color(0, 0, 0.04f),
			new Color(1, 0.43f, 0.18f),
			new Color(0.78f, 0.31f, 0.1f),
			new Color(0.6f, 0.15f, 0.07f),
			new Color(0.4f, 0.06f, 0f),
			new Color(0.18f, 0f, 0f),
			new Color(0.91f, 0.13f, 0f),
			new Color(0f, 0.66f, 0.2f),
			new Color(0f, 0.42f, 0.83f),
			new Color(0f, 0.43f, 0.98f),
			new Color(1f, 0f, 0.97f)
		};

		/// <summary>
		/// Asset name lists per sex, left public so they can be filled from outside this class.
		/// </summary>
		public List<string> FemaleHairAssets = new List<string>();
		public List<string> MaleHairAssets = new List<string>();
		public List<string> FemaleGlassesAssets = new List<string>();
		public List<string> MaleGlassesAssets = new List<string>();
		public List<string> MaleFacialHairAssets = new List<string>();

		public Texture2D emptySlotTexture;

		public string bumfilename;
		public byte[] outputasdfbdsff = null;

		private SavingAndExporting savingAndExporting;

		/// <summary>
		/// Extra state for a selection or sex change that has not been applied yet.
		/// </summary>
		private int mPendingSelection;
		private Sex mPendingSex;

		public delegate void HideNotCustDel(bool val);

		/// <summary>
		/// Runs before Start and before SetUp, so Instance and the snapshots of the profile exist
		/// before the screen is built.
		/// </summary>
		private void Awake()
		{

			mVeemeeeButtonRotation = true;
			mActive = false;

			// Static singleton reference, so the latest Awake wins if more than one instance
			// exists.
			Instance = this;

			mSequenceNo = eCustomiseSequences.None;
			mRequestSequence = eCustomiseSequences.None;

			currentScreen = eCustomiseSequences.None;

			// Puts None at the bottom of the back-navigation stack.
			backButtonStack = new Stack<eCustomiseSequences>();
			backButtonStack.Push(eCustomiseSequences.None);

			// On the live environment the environment label is blanked; anywhere else it shows the
			// environment's enum name.
			if( ExternalData.GetUserEnvironment() == ExternalEnvironment.LIVE )
			{
				SingletonComponent<Manager>.Instance.uiMan.SetEnvName(string.Empty);
			}
			else
			{
				SingletonComponent<Manager>.Instance.uiMan.SetEnvName(ExternalData.GetUserEnvironment().ToString());
			}
			// Copies are taken through the DranevikData and ProfileData constructors, while the
			// wallpaper is kept as an int. These hold the state before any edits.
			mPrevVemeeData = new DranevikData(Dranevik.Instance.GetProfile().GetDranevikData(false));
			mPrevBackground = Dranevik.Instance.GetProfile().GetProfileData().wallpaper;
			mProfileDataPrev = new ProfileData(Dranevik.Instance.GetProfile().GetProfileData());
		}

		public static event HideNotificationsDel HideNotificationsCB;

		// Use this for initialization
		void Start()
		{

			// Turns the camera rig off until it is needed.
			if (CameraRoot != null)
			{
				CameraRoot.SetActive(false);
			}

			// Points the gesture raycaster's first camera at the UI panel's child named "Camera",
			// so touch gestures hit the UI layer. This needs the child to exist and the Cameras
			// array to have at least one slot.
			Camera raycastCam = SingletonComponent<Manager>.Instance.uiMan.Panel.transform.Find("Camera").camera;
			ScreenRaycaster raycaster = this.GetComponent<ScreenRaycaster>();

			raycaster.Cameras[0] = raycastCam;
		
		}

		/// <summary>
		/// Builds the screen for the step startSeq, passed as an int cast of eCustomiseSequences.
		/// Order matters: the bars are created before UpdateSelection acts on startSeq, and
		/// CreateAll then runs as a coroutine over later frames. Update does no screen switching
		/// until mAllCreated is set, except while no sex has been chosen.
		/// </summary>
		public void SetUp(int startSeq)
		{
			// Caches the current background before anything changes it.
			BackGround.Instance.CacheBG();

			mActiveObj = null;

			mSeq = null;

			mSeqIndex = 0;
			mUIMan = SingletonComponent<Manager>.Instance.uiMan;
			mPanel = mUIMan.Panel;
			
			CreateTopBar(startSeq);
			CreateBotBar(startSeq);
			CreateFullScreenButton();
			
			UpdateSelection(startSeq);
			
			// The coroutine keeps running after SetUp returns, so any code right after this line
			// runs before creation has finished.
			StartCoroutine(CreateAll());

			// From here on Update handles requested screen changes, and Terminate treats the
			// screen as left without Exit.
			mActive = true;
			mCamMan = SingletonComponent<Manager>.Instance.camManager;

			// Terminate removes this handler again. A new delegate with the same target and method
			// is equal to this one, so the removal finds it.
			GesturesController.swipeGestureEvent += new Action<int, FingerGestures.SwipeDirection>( HandleSwipeGesture );

			if( startSeq == (int)eCustomiseSequences.WardrobeButtons )
			{
				// Removing the handler before adding it keeps it at one subscription if SetUp runs
				// more than once.
				NotificationBase.tutCustCB -= new NotificationBase.tutCustDel(TutNotifCB);
				NotificationBase.tutCustCB += new NotificationBase.tutCustDel(TutNotifCB);

			}
			else if( startSeq == (int)eCustomiseSequences.Start )
			{
				// GameObject.Find only returns active objects, so an inactive notifications panel
				// is not destroyed here.
				GameObject nPanel = GameObject.Find("NotificationsPanel");
				if( nPanel != null )
				{
					GameObject.Destroy(nPanel);
				}
			}
			
		}

		/// <summary>
		/// Runs every frame: it keeps the video background upright, applies pending step changes,
		/// fades the swipe arrows, runs the randomiser step and turns the avatar.
		/// </summary>
		private void Update()
		{

			// Turns the background texture against the camera's video angle while the camera is
			// live.
			if (mCamMan != null && mCamMan.IsActive)
			{
				BackGround.Instance.GetUITexture().transform.localEulerAngles = new Vector3(0,0,-mCamMan.GetVideoRotationAngle());
			}

			if (mActive)
			{
				// Screen changes and arrow updates wait until every screen has been created,
				// except before a sex is chosen (Sex.None), when the first creation screens
				// must run without that.
				if (mAllCreated || mSexChosen == Sex.None)
				{
					// A request only takes effect when both of the UI manager's busy checks are
					// clear and it names a different step. The old step's object is hidden first,
					// and then the request is reset to None, so each request runs once.
					if (!mUIMan.Busy && !mUIMan.IsBusy() && mRequestSequence != eCustomiseSequences.None && 
					    mRequestSequence != mSequenceNo)
					{
						
						ClearSequence();
	
						mSequenceNo = mRequestSequence;
						CreateSequence();
						
						mRequestSequence = eCustomiseSequences.None;
						
						if (debugLabel != null)
						{
							debugLabel.text =  mSequenceNo.ToString();
						}
					}

					// The left arrow is lit only when there is a lower option and no asset is
					// loading. Its button turns on only once the fading alpha passes 0.9, so a
					// half-faded arrow cannot be tapped.
					if (mLeftSwipeSpr)
					{
						float curAlpha = mLeftSwipeSpr.alpha;

						// Example: selection 0 sets targetAlpha to 0.05, so the arrow fades out
						// and stays disabled.
						bool switchable = mSelection[(int)mSequenceNo] > 0;

						float targetAlpha = switchable ? 1f : 0.05f;

						if (switchable)
						{
							targetAlpha = !IsAssetLoading() ? 1f : 0.05f;
						}

						vmUtils.TendToValue(ref curAlpha, targetAlpha, 8f);

						mLeftSwipeSpr.alpha = curAlpha;

						if (mLeftSwipeSpr.alpha < 0.9f)
						{
							mLeftSwipeBtn.IsEnabled = false;
						}
						else
						{
							mLeftSwipeBtn.IsEnabled = true;
						}
					}

					if (mRightSwipeSpr)
					{
						float curAlpha = mRightSwipeSpr.alpha;
						
						// Example: with 5 options, selection 4 is not below 4, so the right arrow
						// fades to 0.05.
						bool switchable = mSelection[(int)mSequenceNo] < (mMaxSelection[(int)mSequenceNo] - 1);
						
						float targetAlpha = switchable ? 1f : 0.05f;

						if (switchable)
						{
							targetAlpha = !IsAssetLoading() ? 1f : 0.05f;
						}

						vmUtils.TendToValue(ref curAlpha, targetAlpha, 8f);
						
						mRightSwipeSpr.alpha = curAlpha;
						
						if (mRightSwipeSpr.alpha < 0.9f)
						{
							mRightSwipeBtn.IsEnabled = false;
						}
						else
						{
							mRightSwipeBtn.IsEnabled = true;
						}
					}
					
					// The randomiser step has its own per-frame sequence.
					if (mSequenceNo == eCustomiseSequences.Randomise)
					{
						UpdateRandomiser();
					}

				}
			}

			// Rotation input is ignored while any UI button is held down.
			if (UIManager.currentlyPressedButton == null)
			{
				// The buttons turn the avatar 30 degrees per second; at 60 frames per second that
				// is 0.5 degrees per frame.
				if (mRotateRight)
				{
					mDranevikDesiredRotationY -= 30 * Time.deltaTime;
				}
				else if (mRotateLeft)
				{
					mDranevikDesiredRotationY += 30 * Time.deltaTime;
				}

				// The slider is assigned after the buttons, so while it exists it overrides them.
				// The mapping is (value - 0.5) * -360: value 0.5 gives 0, value 0 gives 180, and
				// value 1 gives -180.
				if (mRotateSlider != null)
				{
					mDranevikDesiredRotationY = ((mRotateSlider.value - 0.5f) * -360);
				}
					
				UpdateDranevikRotation();
			}
		}

		/// <summary>
		/// Ends the screen. It must run after SetUp, because it reaches mUIParent without a null
		/// check on the reference itself.
		/// </summary>
		public void Terminate()
		{
			// Still active: left without Exit, so the background goes back to the one before.
			if (mActive)
			{
				Dranevik.Instance.GetProfile().GetProfileData().wallpaper = mPrevBackground;
				BackGround.Instance.RestoreBG();
			}

			// Hair customising is stopped before the top bar, bottom bar and UI parent are
			// destroyed.
			StopCustomisingHair();

			CameraController.instance.SetUICamera(BackGround.Instance.GetCamera);

			ClearSequence();

			if (mTopBar != null)
			{
				GameObject.Destroy(mTopBar);
			}
			if (mBotBar != null)
			{
				GameObject.Destroy(mBotBar);
			}
			if (mUIParent.gameObject != null)
			{
				GameObject.Destroy(mUIParent.gameObject);
			}
			if (mFullScreenPreviewObj != null)
			{
				GameObject.Destroy(mFullScreenPreviewObj);
			}
		
			// Removes the gesture handler that SetUp added.
			GesturesController.swipeGestureEvent -= new Action<int, FingerGestures.SwipeDirection>( HandleSwipeGesture );
		}

		/// <summary>
		/// Switches step by faking a press of the matching top-bar icon through ButtonCB. Only
		/// None, Slots, BackGround, Wardrobe and Chin have icons; any other value logs an error and
		/// does nothing. GameObject.Find misses inactive icons, so this also fails while HideUI has
		/// the top bar hidden.
		/// </summary>
		public void SelectSequence(eCustomiseSequences sequence)
		{
			Debug.Log("Selecting sequence: " + sequence);

			GameObject backButton = null;

			switch(sequence)
			{
			case eCustomiseSequences.None: //actually save and exit
				backButton = GameObject.Find(TopBarIcons[4]);
				break;
			case eCustomiseSequences.Slots:
				backButton = GameObject.Find(TopBarIcons[3]);
				break;
			case eCustomiseSequences.BackGround:
				backButton = GameObject.Find(TopBarIcons[2]);
				break;
			case eCustomiseSequences.Wardrobe:
				backButton = GameObject.Find(TopBarIcons[1]);
				break;
			case eCustomiseSequences.Chin:
				backButton = GameObject.Find(TopBarIcons[0]);
				break;
			}
			

			if (backButton == null)
			{
				Debug.LogError("Oh mutton");
				return;
			}

			// The flag is true only while ButtonCB runs and is cleared straight afterwards.
			backButtonRunning = true;
			ButtonCB(backButton, string.Empty);
			backButtonRunning = false;
		}

		/// <summary>
		/// Same mapping as SelectSequence. The Unity bool test on backButton also treats a
		/// destroyed object as missing.
		/// </summary>
		public void SelectSequence2(eCustomiseSequences sequence)
		{
			Debug.Log("Selecting sequence: " + sequence);
			
			GameObject backButton = null;
			
			switch(sequence)
			{
			case eCustomiseSequences.None: //actually save and exit
				backButton = GameObject.Find(TopBarIcons[4]);
				break;
			case eCustomiseSequences.Slots:
				backButton = GameObject.Find(TopBarIcons[3]);
				break;
			case eCustomiseSequences.BackGround:
				backButton = GameObject.Find(TopBarIcons[2]);
				break;
			case eCustomiseSequences.Wardrobe:
				backButton = GameObject.Find(TopBarIcons[1]);
				break;
			case eCustomiseSequences.Chin:
				backButton = GameObject.Find(TopBarIcons[0]);
				break;
			}
			
			if (!backButton)
			{
				Debug.LogError("Null back button.");
				return;
			}
			
			backButtonRunning = true;
			ButtonCB(backButton, string.Empty);
			backButtonRunning = false;
		}

		/// <summary>
		/// Hides the current step's object and drops the reference to it, so calling this twice is
		/// harmless.
		/// </summary>
		private void ClearSequence()
		{
			if (mActiveObj)
			{
				mActiveObj.SetActive(false);
				mActiveObj = null;
			}
		}

		/// <summary>
		/// Hides every part of the customising UI without destroying it.
		/// </summary>
		private void HideUI()
		{
			ClearSequence();

			if (mTopBar != null)
			{
				mTopBar.SetActive(false);
			}
			if (mBotBar != null)
			{
				mBotBar.SetActive(false);
			}
			if (mWardrobeBar != null)
			{
				mWardrobeBar.SetActive(false);
			}
			if (mHelp != null)
			{
				mHelp.SetActive(false);
			}
			if (mFullScreenPreviewObj != null)
			{
				mFullScreenPreviewObj.SetActive(false);
			}
			if (mUIParent.transform != null && mUIParent.gameObject != null)
			{
				mUIParent.gameObject.SetActive(false);
			}

			// Turns off button rotation and faces the avatar forward. A slider value of 0.5 maps
			// to a rotation of 0 in Update, so the slider agrees with the reset.
			mVeemeeeButtonRotation = false;
			mDranevikDesiredRotationY = 0;
			if (mRotateSlider != null)
			{
				mRotateSlider.value = 0.5f;
			}
		}
	}

}
