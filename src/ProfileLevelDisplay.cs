/*
 * Shows the player's level, XP progress and next gem reward, and keeps a list of achievements
 * whose statuses are stored as strings in the profile bucket under DATA_NAME. Awake registers the
 * singleton and points both profile-loaded and XP-gained events at one static handler, which
 * refreshes the labels and then calls Load. Load builds one list item per configured achievement
 * on the first call, then requests the stored data. SetData applies that data, while
 * GotAchievement marks an entry Completed and saves it back through SetObject.
 */
using UnityEngine;
using System.Collections.Generic;

using DRANEVIK;

public class ProfileLevelDisplay : MonoBehaviour
{
	[System.Serializable]
	public struct Achievement
	{
		public string kName;
		public bool daily;
		public int xpReward;
	}

	public UILabel levelLabel;
	public UISlider xpSlider;
	public UILabel xpLabel;
	public UILabel gemRewardLabel;

	private static ProfileLevelDisplay instance;
	public static ProfileLevelDisplay Instance
	{
		get { return instance; }
	}
	
	public static string DATA_NAME = "VME_ACHIEVEMENTS";

	public GameObject achievementItemPrefab;
	public GameObject handinButton;

	public UIScrollView scrollView;

	public UIGrid grid;

	public Achievement[] achievements;

	Dictionary<string, AchievementData> achievementData;

	public int which;

	enum Status
	{
		Error,
		Incomplete,
		Completed,
		HandedIn
	}

	enum LoadingState
	{
		None,
		Initing,
		Loading,
		Loaded
	}

	enum SavingState
	{
		None,
		Saving
	}

	LoadingState loadingState;
	SavingState savingState;

	/// <summary>
	/// A value type kept in a dictionary, so any change to a copy must be written back with
	/// achievementData[key] = data, as GotAchievement and SetData do.
	/// </summary>
	struct AchievementData
	{
		public Achievement achievement;
		public Status _status;
		public Status status
		{
			get { return _status; }
			// Setting the status also rewrites the label on child 3 of listItem, so listItem must
			// be assigned first; Load does this before setting Incomplete.
			set
			{
				_status = value;

				string text = null;
				switch(value)
				{
					case Status.Completed:
						text = "kAchievementCompleted";
						break;

					case Status.Incomplete:
						text = "kAchievementIncomplete";
						break;

					case Status.HandedIn:
						text = "kAchievementHandedIn";
						break;
				}
				
				listItem.transform.GetChild(3).GetComponent<UILabel>().text = Localization.Get(text);
			}
		}

		public GameObject listItem;
	}

	void Awake()
	{
		instance = this;

		DRANEVIK.ProfileData.dataLoadedEvent += XpGainedEvent;
		DranevikProfile.xpGainedEvent += XpGainedEvent;

		// Deactivating the object does not clear instance, so the event handler still updates the
		// hidden display.
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		DRANEVIK.ProfileData.dataLoadedEvent -= XpGainedEvent;
		DranevikProfile.xpGainedEvent -= XpGainedEvent;
	}

	[ContextMenu("GetWhichAchievement")]
	public void GetWhichAchievement()
	{
		GotAchievement(achievements[this.which].kName);
	}

	/// <summary>
	/// Only an Incomplete entry moves to Completed and triggers a save; an entry already Completed
	/// or HandedIn returns unchanged, and an unknown name only logs.
	/// </summary>
	public void GotAchievement(string kName)
	{
		foreach(var item in achievementData)
		{
			AchievementData data = item.Value;
			if(data.achievement.kName == kName)
			{
				if(data.status == Status.Incomplete)
				{
					data.status = Status.Completed;
					
					handinButton.SetActive(true);
					
					achievementData[item.Key] = data;
					
					Save(false);
				}
				return;
			}
		}
		
		Debug.LogError("Achievement named " + kName + " not found");
		return;
		
	}

	[ContextMenu("Load")]
	void Load()
	{
		// The first call builds the list and moves to Initing. Later calls log an error and skip
		// rebuilding, but still fall through to request the stored data again.
		if(loadingState != LoadingState.None)
		{
			Debug.LogError("Load called when state is " + loadingState);
		}
		else
		{
			achievementData = new Dictionary<string, AchievementData>();
			
			foreach(var item in achievements)
			{
				AchievementData data = new AchievementData();
				data.achievement = item;
				data.listItem = Instantiate(achievementItemPrefab) as GameObject;
				data.status = Status.Incomplete;
				
				data.listItem.transform.parent = grid.transform;
				data.listItem.transform.localScale = Vector3.one;
				
				// Prefab children are used by index: 1 name, 2 description, 3 status (set by the
				// status property), 4 XP reward.
				data.listItem.transform.GetChild(1).GetComponent<UILabel>().text = Localization.Get(item.kName);
				data.listItem.transform.GetChild(2).GetComponent<UILabel>().text = Localization.Get(item.kName + "Desc");
				data.listItem.transform.GetChild(4).GetComponent<UILabel>().text = string.Format(Localization.Get("kXpRewardDisplay"), data.achievement.xpReward);
					
				achievementData[item.kName] = data;
			}
			
			grid.Reposition();

			loadingState = LoadingState.Initing;
		}

		ExternalData.LoadObjectData(DranevikProfile.PROFILE_BUCKET_NAME, DATA_NAME, (SerialisedData obj) =>
			{
				SetData(obj);
			},
			FailLoad, true);
	}

	void Save(bool forceOnline)
	{
		// A second save while one is in flight is dropped rather than queued; SaveFinished clears
		// the flag and the busy state.
		if(savingState != SavingState.None)
		{
			return;
		}
		
		savingState = SavingState.Saving;
		if(forceOnline)
		{
			UIManager.Instance.Busy = true;
		}

		// The lambda fills the outgoing object with the current statuses via SetObject.
		ExternalData.SaveObjectData(DranevikProfile.PROFILE_BUCKET_NAME, DATA_NAME,
			(SerialisedData obj) =>
			{
				SetObject(obj);
			}, SaveFinished, forceOnline);
	}

	[ContextMenu("Handin")]
	void HandIn()
	{
		if(loadingState != LoadingState.Loaded)
		{
			Debug.LogError("State is " + loadingState);
			if(loadingState == LoadingState.Loading)
			{
				loadingState = LoadingState.Loaded;
			}
		}

		// Check if there are achievements to hand-in
		bool found = false;
		// Sums the XP of every Completed entry and records their keys; Busy is set only if at
		// least one was found, otherwise handedInList is null.
		int xpTotal = 0;
		handedInList = new List<string>();
		foreach(var item in achievementData)
		{
			AchievementData data = item.Value;
			if(data.status == Status.Completed)
			{
				found = true;

				xpTotal += data.achievement.xpReward;
				handedInList.Add(item.Key);
			}
		}

		if(found)
		{
			UIManager.Instance.Busy = true;
		}
		else
		{
			handedInList = null;
		}
	}

	private void SetData(SerialisedData obj)
	{
		// The button is hidden first and shown again only if some stored status is Completed.
		handinButton.SetActive(false);
		Debug.Log("Called: " + loadingState);
		// Each load result, success here or failure in FailLoad, advances the state one step:
		// Initing becomes Loading, and only a second result reaches Loaded.
		if(loadingState == LoadingState.Loading)
		{
			loadingState = LoadingState.Loaded;
		}
		else
		if(loadingState == LoadingState.Initing)
		{
			loadingState = LoadingState.Loading;
		}

		foreach(string key in obj.Keys())
		{
			// Skips the object-name entry the storage layer adds, which is not an achievement.
			if(key == OfflineSerialisedData.OBJ_NAME)
				continue;

			string val = obj.GetString(key);
			Status value = Status.Error;

			Debug.Log(key + ": " + val);
			switch(val)
			{
				case "HandedIn":
					value = Status.HandedIn;
					break;
					
				case "Completed":
					value = Status.Completed;
					break;
					
				case "Incomplete":
					value = Status.Incomplete;
					break;
					
				// An unrecognised string leaves value as Status.Error.
				default:
					Debug.LogError("Invalid status: " + val);
					break;
			}

			try
			{
				AchievementData data = achievementData[key];
				if(data.status == Status.HandedIn
				   && value == Status.Completed)
				{
					Debug.LogError("Achievement was downgraded for some reason");
				}
				data.status = value;
				achievementData[key] = data;

				if(data.status == Status.Completed)
				{
					handinButton.SetActive(true);
				}
			}
			catch(KeyNotFoundException)
			{
				Debug.LogError("Achievement not found in database: " + key);
			}
		}

	}

	private void SetObject(SerialisedData obj)
	{
		foreach(var item in achievementData)
		{
			// Stores the enum name, such as "Completed", which is exactly what SetData's switch
			// parses back.
			obj[item.Key] = item.Value.status.ToString();
		}
	}

	void FailLoad()
	{
		if(loadingState == LoadingState.Loading)
		{
			loadingState = LoadingState.Loaded;
		}
		else
		if(loadingState == LoadingState.Initing)
		{
			loadingState = LoadingState.Loading;
		}

		Debug.LogError("Failed to load: " + loadingState);
	}

	List<string> handedInList;
	void SaveFinished()
	{
		savingState = SavingState.None;
		UIManager.Instance.Busy = false;
	}

	static void XpGainedEvent()
	{
		
		// Ignores events before an instance exists or before the profile is initialised.
		if(instance == null || !Dranevik.Instance.GetProfile().Initialised())
		{
			return;
		}

		int xp = Dranevik.Instance.GetProfile().GetXP();
		int level = Dranevik.Instance.GetProfile().GetLevel();

		instance.Set(level, xp);

		instance.Load();
	}

	public void Set(int level, int xp)
	{
		//Done like this in-case the value getting set is from before it was fully loaded.
		SetLevel(level);

		// The bar shows progress toward the next level, e.g. level 3 uses the required XP for
		// level 4.
		SetXp(xp, DranevikProfile.GetRequiredXp(level + 1));
	}

	void SetXp(int current, int required)
	{
		// The cast makes this float division, e.g. 50 of 200 gives 0.25 rather than integer 0.
		float percentage = (float)current / required;

		xpSlider.value = percentage;

		xpLabel.text = string.Format(Localization.Get("kProgressDisplay"), current, required);
	}

	void SetLevel(int current)
	{
		levelLabel.text = string.Format(Localization.Get("kLevelDisplay"), current);
		// Shows the reward for reaching the next level, not the current one.
		gemRewardLabel.text = string.Format(Localization.Get("kGemRewardDisplay"), DranevikProfile.GetGemReward(current + 1));
	}
}
