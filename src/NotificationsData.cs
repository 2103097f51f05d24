/*
 * Runs the notification panel, which lists server notifications from Kii and, for new users, first
 * checks a tutorial record. Init loads dismissed names from PlayerPrefs and then checks the
 * tutorial object. Once the tutorial is done, DownloadingURI queries the app bucket and the user
 * bucket. The second result to arrive merges both lists by importance and calls
 * PollAllNotifications. That method builds NotificationObjects, adds the gift, video-gem and
 * gem-reward entries, and puts at most one notification in each of the fixed UI slots. Recycle
 * rotates a dismissed slot to the end, and the video-gem methods keep one reward notification in
 * step with a server object.
 */
using DRANEVIK;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using KiiCorp.Cloud.Storage;

public class NotificationsData : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so whichever instance woke last is the one other scripts reach.
	/// </summary>
	public static NotificationsData Instance = null;

	#region Private Vars
	private void Awake()
	{
		Instance = this;
	}
	
	
	// Bucket names
	string theUserBucket = "my_Notifications"; // should not really change, should be user sandbox.  
	string theAppBuckect = "MELREZA_Live_Notifications"; // should not really change, should be the app sandbox.
	
	#endregion	
	// Language
	string lang = "English";
	
	// Public ints for switching between Customising and GemsShop
	[HideInInspector]
	public int whichPartOfCustomisingScene = (int)CustomiseScene.eWardrobe;
	[HideInInspector]
	public int tutorialStage = 1;// ONLY USED FOR A TEST, THIS GETS OVER WRITTEN WHEN DATA IS LOADED FROM KII
	
	[HideInInspector]
	public float standardAlpha = 0.9f;
	[HideInInspector]
	public float swipeReduceAlphaAmount = 1.8f;
	[HideInInspector]
	public float swipeSensitivity = 0.5f;	
	
	[HideInInspector]
	public bool buttonActive;
	[HideInInspector]
	public Color32 touchDownColour;
	[HideInInspector]
	public Color32 releasedColour;
	
	[HideInInspector]
	public int notificatinCount;
	[HideInInspector]
	public int firstLoadNotifsCount;
	[HideInInspector]
	public bool theVideoGems;
	[HideInInspector]
	public int videoGems;
	[HideInInspector]
	public int dailyGems;
	
	[HideInInspector]
	public GameObject NotTut;
	[HideInInspector]
	public GameObject TutorialModeStandardNotif;
	
	[HideInInspector]
	public UISprite DarkBackCircleSprite;
	
	[HideInInspector]
	public int tutNotCount;
	
	[HideInInspector]
	public bool getProfile;
	
	[HideInInspector]
	public bool StopRandomFootHighlight;
	[HideInInspector]
	public bool prepOnce;
	
	[HideInInspector]
	public static bool tutorials_ON;
	
	public List<KiiObject> notification_URI;
	// assets at top
	List<KiiObject> levelOne;
	/// <summary>
	/// Together with levelOne and levelThree, these hold the downloaded objects sorted by
	/// importance 1 to 3; they are merged in that order, so importance 1 is shown first.
	/// </summary>
	List<KiiObject> levelTwo;
	List<KiiObject> levelThree;
	
	//These 3 are PlayerPrefs only
	
	[HideInInspector]
	public List<string> old_Notification_Names;
	[HideInInspector]
	public List<List<string>> notification_Objects;
	[HideInInspector]
	public string old_Notification_Names_PlayerPrefs;
	
	
	int checkNotif = 0;
	
	bool tutorialCompleted;	
	[HideInInspector]
	public bool tutorialGemsCollected;
	System.Uri tutorialObjUri;
	
	/// <summary>
	/// Counts finished bucket queries; the merge waits until it reaches callCountThreshold, which
	/// is 2 because DownloadingURI starts two queries.
	/// </summary>
	int calledTheMethod=0;
	
	int importanceLevel = 3;
	int callCountThreshold = 2;
	
	#region Custom Events
	
	/// <summary>
	/// Named in the same pattern as DownloadAndPoolingCompleteCB and NoNotifsSkipDownloadCB, yet
	/// only NoNotifsSkipDownloadCB is raised here, when a bucket query fails.
	/// </summary>
	public event BuildNotificationDel		HaveNotificationDataCB;
	public event HasDownloadedDel			DownloadAndPoolingCompleteCB;
	public event HasDownloadedDel 			NoNotifsSkipDownloadCB;
	
	/// <summary>
	/// Raised from TheTutorialHasBeenCompleted once the tour is over.
	/// </summary>
	public event PrepNotifDel	PrepNotificationsForStandardCB;
	
	#endregion
	
	void Start()
	{
		TutorialNotification.instance.TutorialCompletedCB 		+= TheTutorialHasBeenCompleted;
		// This static event lets the tutorial switch over to standard notifications by starting
		// the download.
		NotificationBase.SwitchFormTutoiralToStandardNotificationsCB += DownloadingURI;
		
		Init();
		
	}
	
	void OnDestroy()
	{
		tutorials_ON = false;
		tutorialStage = 1;
		// Static too: a destroyed panel must not download again when a later tour ends.
		NotificationBase.SwitchFormTutoiralToStandardNotificationsCB -= DownloadingURI;
	}
	
	void Init()
	{
		// Reads the localisation language once; PollAllNotifications picks each notification's
		// text field from this value.
		Debug.LogError("INIT BRUV");
		
		lang = Localization.language;
		
		
		string notifNames = PlayerPrefs.GetString("old_Notification_Names");
		// Saved names look like "/a/b" because of the leading slash written by
		// AddIgnoredNotification. Split('/') gives ["", "a", "b"], and the empty entry is left out
		// again on the next save.
		if (notifNames != string.Empty)
			Debug.Log("Dismissed notifications: " + notifNames);
		
		if(notifNames != null)
		{	
			old_Notification_Names_PlayerPrefs = notifNames;
			old_Notification_Names	= old_Notification_Names_PlayerPrefs.Split('/').ToList();
		}
		
		else
		{
			old_Notification_Names_PlayerPrefs = string.Empty;
			old_Notification_Names = new List<string>();
			PlayerPrefs.SetString("old_Notification_Names", string.Empty);
		}
		
		checkNotif = 0;
		
		while(checkNotif < old_Notification_Names.Count)
		{		
			checkNotif++;
		}
		
		
		// The count result is not used; only a successful call lets the tutorial check go ahead,
		// and on failure nothing more is loaded.
		KiiBucket bucket = KiiUser.CurrentUser.Bucket(theUserBucket);
		bucket.Count(delegate(KiiBucket b, KiiQuery q, int count, System.Exception e)
		{
			if(e!=null)
			{
				Debug.Log("Execution failed : " + e.ToString());
				return;
			}
			else
			{
				CheckTutorialCompleted(theUserBucket);
			}
		});
		
		GetComponent<UIPanel>().enabled = true;
	}
	
	public void AddIgnoredNotification(string dName)
	{
		// Records a dismissed notification name so PollAllNotifications skips it from now on.
		// Duplicates are ignored.
		if(!old_Notification_Names.Contains(dName))
		{
			old_Notification_Names.Add (dName);
			
			
			// The whole string is rebuilt from the list, skipping empty entries, so ["", "a", "b"]
			// plus "c" is saved as "/a/b/c".
			old_Notification_Names_PlayerPrefs = string.Empty;
			
			foreach(string s in old_Notification_Names)
			{
				if(s != string.Empty)
				{
					old_Notification_Names_PlayerPrefs = old_Notification_Names_PlayerPrefs+"/"+s;
				}
			}
			
			PlayerPrefs.SetString("old_Notification_Names", old_Notification_Names_PlayerPrefs);
			PlayerPrefs.Save();
			Debug.Log("<color=magenta>"+old_Notification_Names_PlayerPrefs+"</color>");
		}
	}
	
	/// <summary>
	/// tutorialCompleted starts false and is set only from the server record, so the first call
	/// always queries for a name starting with the tutorial prefix.
	/// </summary>
	private void CheckTutorialCompleted(string id)
	{
		if(tutorialCompleted)
		{
			DownloadingURI();
		}
		
		else
		{
			KiiQuery q1 = new KiiQuery(KiiClause.StartsWith("name", "MELREZA_OBJ_TUTORIAL_"));
			q1.Limit = 1;
			KiiBucket bucket = KiiUser.CurrentUser.Bucket(id);
			// If the query fails, only a log is written: no tutorial starts and no download
			// starts.
			bucket.Query(q1, delegate(KiiQueryResult<KiiObject> result, System.Exception e) 
			{
				if(e!=null)
				{
					Debug.Log ("--- NO tutorial notification ---");
				}
				
				else
				{
					if(result.Count > 0)
					{
						foreach(KiiObject obj in result)
						{
							KiiObject iObj=obj;
							iObj.Refresh(delegate (KiiObject refreshedObj, System.Exception ee)
							{
								if (ee != null)
								{
									//failed because of ee
									Debug.Log (ee.ToString());
								}
								
								else
								{
									tutorialObjUri = iObj.Uri;
									// These casts expect the boolean and int fields that
									// CreateTutorialCheckObject writes.
									tutorialCompleted = (bool) refreshedObj["completed"];
									tutorialGemsCollected = (bool) refreshedObj["gemsCollected"];
									tutorialStage = (int) refreshedObj["stage"];
									
									if(tutorialCompleted)
									{
										// With the tour finished, the tutorial object is destroyed
										// and standard notifications are downloaded at once.
										Destroy(GameObject.Find("TutorialNotification"));
										DownloadingURI();
										tutorials_ON = false;
									}
									
									else
									{
										if(TutorialNotification.instance != null)
										{
											// The stored stage lets the tutorial resume where the
											// user left it.
											TutorialNotification.instance.PrepNotificationsForTutorial(tutorialStage);
											TutorialNotification.instance.GetTutNotification(tutorialStage);
											
											tutorials_ON = true;
											
											
										}
									}
								}
							});
						}
					}
					
					else
					{
						//Create the new tutorial checker object.
						CreateTutorialCheckObject();
					}
				}
			});
		}
	}
	
	/*------------------------------------------------------------------------
	METHOD TO TURN ON AND OFF ALL NOTIFICATIONS 
	--------------------------------------------------------------------------*/
	
	public void EnableAllNotifications(bool _enable)
	{
		// Shows or hides every UI slot, but leaves the slot assignments and activeNotifications as
		// they are.
		foreach (GameObject g in notificationUIObjects)
		{
			g.SetActive(_enable);
		}
	}
	
	
	public void SlideOnNotifications()
	{
		grid.Reposition();
	}
	
	/*------------------------------------------
	The tutorial has been completed, set it as such.
	------------------------------------------*/
	
	void TheTutorialHasBeenCompleted()
	{
		// Marks the server record completed, unsubscribes so this runs once, then raises
		// PrepNotificationsForStandardCB.
		tutorials_ON = false;
		if (tutorialObjUri != null)
		{
			// The URI comes from CheckTutorialCompleted or CreateTutorialCheckObject; if neither
			// has stored it, only an error is logged.
			SetTutorialCompletedOnServer(tutorialObjUri);
		}
		
		else
		{
			Debug.LogError("--- THE TUTORIAL COMPLETED URI IS NULL ---");
		}
		TutorialNotification.instance.TutorialCompletedCB       	-= TheTutorialHasBeenCompleted;
		PrepNotificationsForStandardCB();
	}
	
	void DownloadingURI()
	{
		// Resets all download state before the two queries, so running it again rebuilds the list
		// from scratch.
		StandardNotifications.NotificationDisplayedCount = 0;
		
		notification_Objects = new List<List<string>>();
		
		notification_URI = new List<KiiObject>();
		
		levelOne = new List<KiiObject>();
		levelTwo = new List<KiiObject>();
		levelThree = new List<KiiObject>();
		
		// The app bucket is opened through Kii.Bucket and the user bucket through the current
		// user. Both queries run at once, and the one that finishes second merges the lists.
		DownloadObjectsURI(theAppBuckect, 3, false);
		
		DownloadObjectsURI(theUserBucket, 3, true);	
		
	}
	
	//Debug
	
	void CreateUserBucket(string id, int imp, string name, string type, string url, string pic)
	{
		KiiBucket bucket = KiiUser.CurrentUser.Bucket( theUserBucket );
		KiiObject obj = bucket.NewKiiObject();

		//Added 17th Jan to ensure that no user (who made notifcations) can have a name confict with an app Notification.
		name = "USER_" + name;
		
		obj["name"] = name;
		obj["importance"] = imp;
		obj["type"] = type;
		
		obj["english"] = "english" ;
		obj["french"] = "french";
		obj["italian"] = "italian";
		obj["german"] = "german";
		obj["spanish"] = "spanish";
		obj["russian"] = "russian";
		
		obj["url"] = url;
		obj["pic"] = pic;
		
		obj.Save( delegate(KiiObject savedObj, System.Exception e){ 
			if (e != null)
			{
				// Handle for failure
				Debug.Log ("KII: ERROR SAVING Notification");
			}
		});
	}
	
	/// <summary>
	/// Creates the user's tutorial record for the first time. Its name matches the prefix that
	/// CheckTutorialCompleted queries for, so the next check finds it.
	/// </summary>
	void CreateTutorialCheckObject()
	{
		KiiBucket bucket = KiiUser.CurrentUser.Bucket( theUserBucket );
		KiiObject obj = bucket.NewKiiObject();
		
		obj["name"] = "MELREZA_OBJ_TUTORIAL_INTRO";
		// Importance 500 is outside cases 1 to 3 in DownloadObjectsURI, so this record is never
		// listed as a notification.
		obj["importance"] = 500;
		obj["completed"] = false;
		obj["gemsCollected"] = false;
		obj["stage"] = 1;
		
		obj.Save( delegate(KiiObject savedObj, System.Exception e){ 
			if (e != null)
			{
				// Handle for failure
				Debug.Log ("KII: ERROR SAVING Notification");
			}
			
			else
			{
				tutorialObjUri = savedObj.Uri;
				
				if(TutorialNotification.instance != null)
				{
					// Uses the current tutorialStage, 1 unless already changed, because a new
					// record starts at stage 1.
					TutorialNotification.instance.PrepNotificationsForTutorial(tutorialStage);
					TutorialNotification.instance.GetTutNotification(tutorialStage);
				}
			}
		});
	}
	
	/// <summary>
	/// Removes a name from the in-memory dismissed list when no object in bucket id has that name.
	/// PlayerPrefs is not changed.
	/// </summary>
	void RemoveOldNotificationNames(string id, string name)
	{
		bool checksDeleted = true;
		
		KiiQuery q1 = new KiiQuery(KiiClause.Equals("name", name));
		KiiBucket bucket = Kii.Bucket(id);
		bucket.Query(q1, delegate(KiiQueryResult<KiiObject> result, System.Exception e) 
		{
			if(e!=null)
			{
				Debug.Log ("QUERY ERROR");
				//Exception raised
			}
			
			else
			{
				foreach (KiiObject obj in result)
				{
					checksDeleted = false;
				}
				
				if(checksDeleted)
				{
					old_Notification_Names.Remove(name);
				}
			}
		});
	}
	
	/// <summary>
	/// Downloads every object in the bucket (a null query) and files each one by its "importance"
	/// value. Any other value, such as the tutorial record's 500, is logged and dropped.
	/// </summary>
	void DownloadObjectsURI(string id, int import, bool UserBucket)
	{
		KiiBucket bucket;
		
		if(!UserBucket)
		{
			bucket = Kii.Bucket(id);
		}
		
		else
		{
			bucket = KiiUser.CurrentUser.Bucket (id);
		}
		
		bucket.Query(null, delegate(KiiQueryResult<KiiObject> result, System.Exception e) 
		{
			if(e!=null)
			{
				// A failed query does not increase calledTheMethod.
				NoNotifsSkipDownloadCB();
				Debug.Log ("Notification download error: " + e.ToString());
				//Exception raised
			}
			
			else
			{
				foreach (KiiObject obj in result)
				{
					int importanceLevel = obj.GetInt("importance");
					
					switch(importanceLevel)
					{
					case 1:
						levelOne.Add (obj);
						break;
					case 2:
						levelTwo.Add (obj);
						break;
					case 3:
						levelThree.Add (obj);
						break;
					default:
						Debug.LogWarning("No handler for importance level " + importanceLevel);
						break;
					}
				}
				
				calledTheMethod++;
				
				//Only after both previous methods have been called, poll the list
				if(calledTheMethod >= callCountThreshold)
				{
					notification_URI.AddRange(levelOne);
					notification_URI.AddRange(levelTwo);
					notification_URI.AddRange(levelThree);
					// The counter is reset so that a later DownloadingURI waits for both queries
					// again.
					calledTheMethod = 0;
					PollAllNotifications();
				}
			}
		});
	}
	
	/// <summary>
	/// Called when a shown notification is dismissed: it moves that slot to the back of the three
	/// and frees it.
	/// </summary>
	public void Recycle(NotificationBase notif, NotificationObject obj)
	{
		GameObject relativeNotif = notif.transform.parent.gameObject;
		// z ends as the 1-based position of the slot; if the slot is not found it equals the array
		// length.
		int z = 0;
		
		foreach (GameObject g in notificationUIObjects)
		{
			z++;
			if(g == relativeNotif)
			{
				break;
			}
		}
		
		// Example: slots [A,B,C] with A dismissed (z=1) become [B,C,A], renamed Not1 to Not3. With
		// C dismissed (z=3) nothing moves. Either way the last slot is then disabled.
		switch(z)
		{
		case 1:
			notificationUIObjects[0] = notificationUIObjects[1];
			notificationUIObjects[1] = notificationUIObjects[2];
			notificationUIObjects[2] = relativeNotif;
			notificationUIObjects[0].name = "Not1";
			notificationUIObjects[1].name = "Not2";
			notificationUIObjects[2].name = "Not3";
			grid.Reposition();
			break;
		case 2:
			notificationUIObjects[1] = notificationUIObjects[2];
			notificationUIObjects[2] = relativeNotif;
			notificationUIObjects[1].name = "Not2";
			notificationUIObjects[2].name = "Not3";
			grid.Reposition();
			break;
			
		default:
			break;
		}
		
		//Disable the last one 
		notificationUIObjects[2].GetComponent<UIPanel>().enabled = false;
		
		notificationUIObjects[2].transform.FindChild("StandardNotification").GetComponent<BoxCollider>().enabled = false;
		
		obj.currentNotification = null;
		activeNotifications--;
	}
	
	
	public UIGrid grid;
	public GameObject[] notificationUIObjects;
	#region Notification Object class
	
	int activeNotifications = 0;
	
	/// <summary>
	/// Every notification built this session, shown or not; new entries are always appended.
	/// </summary>
	List<NotificationObject> notificationObjects = null;
	/// <summary>
	/// Keeps the daily gift entry from being added more than once per component lifetime.
	/// </summary>
	bool giftAvailableChecked = false;
	/// <summary>
	/// Index from which GemRewardsHandler is searched next; it stays at -1 after a search finds
	/// nothing, so later polls add no reward entries.
	/// </summary>
	int collectionAvailableChecked = 0;
	
	public class NotificationObject
	{
		public string			name;
		public string			typeString;
		public NotificationBase.NotificationType type;
		public string			text;
		public string			url;
		public string			uri;
		public string			pic;
		public bool				skipped;
		public int				priority; // So we can sort through them
		public StandardNotifications		currentNotification; // so we can update things
		public KiiObject		obj;
	}
	
	/// <summary>
	/// Creates the list the first time it is needed, then tries to show the new entry right away.
	/// </summary>
	void AddNotificationObject(NotificationObject obj)
	{
		if (notificationObjects == null)
			notificationObjects = new List<NotificationObject>();
		
		notificationObjects.Add(obj);
		
		DisplayNotificationObject(obj);
	}
	
	bool checkForAdReward = false;
	
	bool displayCalledYet = false;
	void DisplayNotificationObject(NotificationObject obj)
	{
		// Before InitialDisplayNotifications has run, entries are only queued. After that, each
		// new entry takes the next free slot, but only while fewer than 3 are active.
		if(displayCalledYet)
		if (activeNotifications < 3)
		{
			// activeNotifications is the index of the first free slot; with 2 active, slot 2 is
			// used.
			StandardNotifications not = notificationUIObjects[activeNotifications].transform.FindChild("StandardNotification").GetComponent<StandardNotifications>();
			obj.currentNotification = not;
			not.transform.parent.GetComponent<UIPanel>().enabled = true;
			not.GetComponent<UISprite>().alpha = standardAlpha;
			
			not.GetComponent<BoxCollider>().enabled = true;
			
			not.Display(obj.name, obj.text, obj.typeString, obj.pic, obj);
			
			activeNotifications++;
		}
	}
	
	#endregion
	
	/// <summary>
	/// Builds the notification list: first the daily gift, then the downloaded objects in
	/// importance order, skipping the video-gem record and dismissed names, then the gem rewards.
	/// Finally it fills the slots.
	/// </summary>
	void PollAllNotifications()
	{
		
		//Bump up the importance of gem notifs
		if(DRANEVIK.Dranevik.Instance.GetProfile().GiftAvailable() && !giftAvailableChecked)
		{
			giftAvailableChecked = true;
			NotificationObject nObj = new NotificationObject();
			nObj.name = "Daily Gems";
			nObj.text = Localization.Get("kDailyGemsNotification");
			nObj.typeString = "15";
			nObj.url = "";
			nObj.uri = "";
			nObj.pic = "Gems_Icons";
			nObj.priority = 1;
			
			AddNotificationObject(nObj);
		}
		
		foreach (KiiObject p in notification_URI)
		{
			bool checkDupe = false;
			
			NotificationObject  theReplacement = new NotificationObject();
			
			theReplacement.name = (string)p["name"];
			
			theReplacement.typeString = (string)p["type"];
			
			// If reading the field for the chosen language throws, the catch falls back to
			// English, or to an empty string if there is no English.
			try
			{
				//	DISPLAY lANGUAGE
				switch(lang)
				{
				case "French":
					theReplacement.text = (string) p["french"];
					break;
					
				case "Italian":
					theReplacement.text = (string) p["italian"];
					break;
				case "German":
					theReplacement.text = (string) p["german"];
					break;
				case "Spanish":
					theReplacement.text = (string) p["spanish"];
					break;
				case "Portuguese":
					theReplacement.text = (string) p["portuguese"];
					break;
				case "Russian":
					theReplacement.text = (string) p["russian"];
					break;
				default:
					theReplacement.text = (string) p["english"];
					break;
				}
			}
			
			catch
			{
				Debug.LogError("No value for " + lang);
				
				if (p.Has("english"))
					theReplacement.text = (string) p["english"];
				else
				{
					Debug.LogError("No value for english either");
					theReplacement.text = string.Empty;
				}
			}
			
			// An empty translation also falls back to English.
			if (theReplacement.text == string.Empty && p.Has("english"))
				theReplacement.text = (string) p["english"];
			
			
			theReplacement.url = (string) p["url"];
			
			theReplacement.uri = p.Uri.ToString();
			
			theReplacement.pic = (string) p["pic"];
			
			theReplacement.priority = p.GetInt("importance");
			
			theReplacement.obj = p;


			// The server record named "videoGems" is shown through the single reward notification
			// rather than as a normal entry, and is linked so later saves update it.
			if(theReplacement.name.Equals("videoGems"))
			{
				videoGems = p.GetInt("gemCount");
				if (videoGemObj == null)
				{
					CreateVideoGemsRewardNotif();
					videoGemObj.obj = p;
				}
				else
				{
					Debug.LogError("Two video gem notifications?");
				}
				
				checkDupe = true;
			}
			
			
			for(int n = 0; n < old_Notification_Names.Count; n++)
			{
				if(theReplacement.name == old_Notification_Names[n])
				{
					checkDupe = true;
				}
			}
			
			if (!checkDupe)
			{
				AddNotificationObject(theReplacement);
				checkDupe = false;
			}
			
		}
		
		while (collectionAvailableChecked != -1)
		{
			// GetNextWhich returns the next available reward index at or after the one passed in,
			// or -1. The index is then increased so the same reward is not found again. For
			// example, index 2 gives name "GemRewards2" and type "102".
			collectionAvailableChecked = GemRewardsHandler.Instance.GetNextWhich(collectionAvailableChecked);
			
			// We found one
			if (collectionAvailableChecked != -1)
			{
				NotificationObject nObj = new NotificationObject();
				nObj.name = "GemRewards" + collectionAvailableChecked;
				nObj.text = GemRewardsHandler.Instance.GetString(collectionAvailableChecked);
				nObj.typeString = (100 + collectionAvailableChecked).ToString();
				nObj.url = "";
				nObj.uri = "";
				nObj.pic = "Gems_Icons";
				
				collectionAvailableChecked++;
				
				AddNotificationObject(nObj);
			}
		}
		
		InitialDisplayNotifications();
	}
	
	string VideoAdvertRewardString()
	{
		return (string.Format(Localization.Get("kAdvertGemsReward"), videoGems.ToString()));
	}
	
	/// <summary>
	/// Creates the client-side video-gem notification and stores it in videoGemObj. Its obj stays
	/// null until a server record is linked or saved.
	/// </summary>
	void CreateVideoGemsRewardNotif()
	{
		NotificationObject replacement = new NotificationObject();
		
		replacement.name = "name-name";
		
		replacement.text = VideoAdvertRewardString();
		
		replacement.typeString = "16";
		
		replacement.url = string.Empty;
		
		replacement.uri = string.Empty;
		
		replacement.pic = "Gems_Icons";
		
		videoGemObj = replacement;
		AddNotificationObject(replacement);
		
	}
	
	/// <summary>
	/// Fills the slots in list order with entries not yet shown, stopping when the slots run out.
	/// It then disables any slots left empty and sets displayCalledYet, so later additions show at
	/// once.
	/// </summary>
	void InitialDisplayNotifications()
	{
		displayCalledYet = true;
		// Display not already displayed items up to 3
		int a = 0;
		
		if (notificationObjects != null)
		{
			foreach (NotificationObject obj in notificationObjects)
			{
				if (obj.currentNotification == null)
				{
					if (a >= notificationUIObjects.Length)
					{
						// We are done
						break;
					}
					
					
					StandardNotifications not = notificationUIObjects[a].transform.FindChild("StandardNotification").GetComponent<StandardNotifications>();
					
					if (not == null)
					{
						// We are also done
						break;
					}
					
					obj.currentNotification = not;
					not.GetComponent<UISprite>().alpha = standardAlpha;
					not.Display(obj.name, obj.text, obj.typeString, obj.pic, obj);
					a++;
				}
			}
		}
		
		// activeNotifications must match the filled slots, because DisplayNotificationObject and
		// Recycle index by it.
		activeNotifications = a;
		
		// Need to disable any that are left over
		while(a < notificationUIObjects.Length)
		{
			notificationUIObjects[a].GetComponent<UIPanel>().enabled = false;
			notificationUIObjects[a].transform.FindChild("StandardNotification").GetComponent<BoxCollider>().enabled = false;
			a++;
		}
	}
	
	#region Save Booleans Methods
	
	/// <summary>
	/// Needs tutorialObjUri to be set already; it updates that record through a handle made from
	/// the URI.
	/// </summary>
	public void SetTutorialGemsCollectedOnServer()
	{
		KiiObject tutorialObj = KiiObject.CreateByUri(tutorialObjUri);
		tutorialObj["gemsCollected"] = true;
		
		tutorialObj.Save( delegate(KiiObject updatedObj, System.Exception e){ 
			
			if (e != null)//Update failed
			{
				Debug.Log ("---- UPDATING THE TUTORIAL GEMS ON THE SERVER HAS NOT WORKED ------");
			}
			
		});
	}
	
	void SetTutorialCompletedOnServer(System.Uri theObjUri)
	{
		KiiObject tutorialObj = KiiObject.CreateByUri(theObjUri);
		tutorialObj["completed"] = true;
		
		tutorialObj.Save( delegate(KiiObject updatedObj, System.Exception e){ 
			
			if (e != null)//Update failed
			{
				Debug.Log ("---- UPDATING THE TUTORIAL COMPLETED ON THE SERVER HAS NOT WORKED ------");
			}
			
		});
	}
	#endregion
	
	#region big fuckin video context menu
	
	NotificationObject videoGemObj = null;
	/// <summary>
	/// Starts the server delete and clears the reference at once, without waiting for the callback,
	/// so a following save creates a new record.
	/// </summary>
	public void DeleteVideoGemNotification()
	{
		if (videoGemObj != null)
		{
			if (videoGemObj.obj != null)
			{
				videoGemObj.obj.Delete(delegate(KiiObject obj, System.Exception e)
				                {
					if(e!= null)
						Debug.LogError("Failed to delete video gem notification: " + e);
				});
				
				videoGemObj = null;
			}
			else
			{
				Debug.LogError("Video gem obj obj is null when trying to delete");
			}
		}
		else
		{
			Debug.LogError("No video gem obj when trying to delete");
		}
	}
	/// <summary>
	/// Example: videoGems 10 plus a reward of 5 gives 15, which is shown in the text and saved as
	/// gemCount.
	/// </summary>
	public void VideoGemsIncrement(int todaysReward)
	{
		videoGems += todaysReward;
		TrySaveVideoGemNotification();
	}
	
	bool savingVideoGems = false;
	bool needToSaveAgain = false;
	/// <summary>
	/// Only one save runs at a time. Calls made during a save set needToSaveAgain, so any number of
	/// them lead to just one more save with the latest count.
	/// </summary>
	public void TrySaveVideoGemNotification()
	{
		if (savingVideoGems)
			needToSaveAgain = true;
		else
			SaveVideoGemNotification();
		
	}
	
	/// <summary>
	/// The ContextMenu attribute lets this save be run from the Unity inspector.
	/// </summary>
	[ContextMenu("asdf")]
	private void SaveVideoGemNotification()
	{
		savingVideoGems = true;
		KiiObject vidGem = null;
		
		// Create a video gem object notification
		if (videoGemObj == null)
		{
			CreateVideoGemsRewardNotif();
		}
		else
		{
			videoGemObj.text = VideoAdvertRewardString();
			
			// Wasn't currently being displayed
			if (videoGemObj.currentNotification == null)
			{
				DisplayNotificationObject(videoGemObj);
			}
			
			else
			{
				videoGemObj.currentNotification.UpdateDescription(videoGemObj.text);
			}
			
			
		}
		
		// A new record is named "videoGems" with importance 1, so the next poll sorts it into
		// levelOne and links it to videoGemObj.
		if(videoGemObj.obj == null)
		{
			vidGem = KiiUser.CurrentUser.Bucket(theUserBucket).NewKiiObject();
		
			vidGem["name"] = "videoGems";
			
			vidGem["importance"] = 1;
			
			vidGem["type"] = "16";
			
			vidGem["url"] = string.Empty;
			
			vidGem["pic"] = "Gems_Icons";
		}
		
		else
		{
			vidGem = videoGemObj.obj;
		}
		
		vidGem["gemCount"] = videoGems;
		
		vidGem["english"] = "New Video Gems! " + videoGems;
		
		vidGem["french"] = "french";
		
		vidGem["italian"] = "italian";
		
		vidGem["german"] = "german";
		
		vidGem["spanish"] = "spanish";
		
		vidGem["russian"] = "russian";
		
		// The busy flag is cleared even when the save fails; after that, any save requested in the
		// meantime runs once.
		vidGem.Save( delegate(KiiObject savedObj, System.Exception e){ 
			if (e != null)
			{
				Debug.LogError("Could not save video gems notification: " + e);
			}
			
			if (videoGemObj != null)
			{
				videoGemObj.obj = savedObj;
			}
			
			savingVideoGems = false;
			if(needToSaveAgain)
			{
				needToSaveAgain = false;
				SaveVideoGemNotification();
			}
			
		});
	}
	
	#endregion
}
