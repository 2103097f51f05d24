/*
 * Shows one notification entry on top of NotificationBase. Display copies the name, description,
 * type, picture and source object into the base fields, shows the picture and text, enables the
 * panel and collider, and moves the scroll object to x = -2000. The parent UIGrid is repositioned
 * only on the bare home screen. Awake subscribes GetNotificationObj to two NotificationsData
 * callbacks, and OnDestroy removes both and resets cOnce.
 */
using DRANEVIK;
using JsonOrg;
using KiiCorp.Cloud.Storage;
using DRANEVIK.Inventory;

public class StandardNotifications: NotificationBase
{
    public static int NotificationDisplayedCount = 0;
	public static bool cOnce = false;
    
    public static int notifDeleatCount = 0;

    private UnityEngine.GameObject tutorialNotification;
    private bool theirCanOnlyBeOneTutorialNotification = false;

	private bool loginScene = false;

    public static bool giftAvailableChecked = false;
    public static int collectionAvailableChecked = 0;

    public static int reward;
    public static bool checkForAdReward;
    public static bool newGems = true;

	void Awake()
	{

        NotificationsData.Instance.DownloadAndPoolingCompleteCB += GetNotificationObj;
        NotificationsData.Instance.NoNotifsSkipDownloadCB += GetNotificationObj;
        

	}

    void Start()
    {
        SetUpBase();
    }

	void Update()
	{
        BaseUpdate();
	}

    /// <summary>
    /// Adds the name to the ignored list, then hands this entry and its object back to
    /// NotificationsData's pool.
    /// </summary>
    public override void Recycle()
    {
		NotificationsData.Instance.AddIgnoredNotification(dName);
        NotificationsData.Instance.Recycle(this, obj);
    }

    void BuildNotificationData()
    {
    }

	public void Display( string _name, string _description, string _type,string _pic,NotificationsData.NotificationObject _obj )
	{
		dName = _name;
		dDiscription = _description;
		dType = _type;
		dPic = _pic;
		obj = _obj;
        // _obj must be non-null, because its url is read before anything is shown.
        dURL = _obj.url;


		thePic.spriteName = dPic;
		
		notificationText.text = dDiscription;
        noteType = GetNotType();

		thisScrollObject.GetComponent<UIPanel>().enabled = true;
		GetComponent<UnityEngine.BoxCollider>().enabled = true;
		
		thisScrollObject.transform.localPosition = new UnityEngine.Vector3 (-2000, thisScrollObject.transform.localPosition.y, thisScrollObject.transform.localPosition.z);

		if (UIManager.Instance.mUIState == UIManager.eState.Home_NoMenus)
			thisScrollObject.transform.parent.GetComponent<UIGrid> ().Reposition ();
	}

    /// <summary>
    /// Changes only the text; the picture, type and position set by Display stay as they are.
    /// </summary>
    public void UpdateDescription(string _description)
    {
        dDiscription = _description;
        notificationText.text = dDiscription;
    }

    public void GetNotificationObj()
    {
    }

    string VideoAdvertRewardString()
    {
        return ("Your Advert reward " + NotificationsData.Instance.videoGems.ToString() + " Gems");
    }

    void OnDestroy()
    {
        StandardNotifications.cOnce = false;
		BaseDestroy();
        // Removes the two subscriptions made in Awake, so the singleton keeps no callback to a
        // destroyed entry.
        NotificationsData.Instance.DownloadAndPoolingCompleteCB -= GetNotificationObj;
        NotificationsData.Instance.NoNotifsSkipDownloadCB -= GetNotificationObj;
    }

    public override void BackHomeTutorialCheck()
    {
        UnityEngine.Debug.LogError("Standard notifications should not be of type 13");
    }
}
