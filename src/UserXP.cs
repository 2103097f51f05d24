using UnityEngine;
using KiiCorp.Cloud.Storage;
using DRANEVIK;

/// <summary>
/// Compares the profile XP with a value cached in PlayerPrefs to decide whether to play the
/// level-up flow, using ten level thresholds read from the Kii bucket "VME_Leveling".
/// </summary>
public class UserXP : MonoBehaviour
{
	private int serverXP;
	private int serverLevel;
	
	private int externalXP;
		
	private int[] levelingAmount;
	
	private int percentOfLevelComplete;
	
	private int cashedXP;
	
	private bool expEnabled;
	
	private System.Uri theUri;
	
	public delegate void LevelPercentUIDel(int serverXP , int serverLevel, int previusServerLevel, int levelingAmount, bool leveledUp, bool newXP);
	public static LevelPercentUIDel DisplayLevelPercent;


	// Use this for initialization
	void Start ()
	{
		
		
		// expEnabled is never set here, so it stays false and none of these hooks or the threshold
		// array are created.
		if (expEnabled == true)
		{
		
			Interaction.AfterLoadCB = ProfileButtonPressed;
			LevelPercent.CheckLevelUpCB = CheckLevelUp;
			
			levelingAmount = new int[10];
		}
		
	}
	
	private void AddExternalXP()
	{
		//NOTE - this will be moved off and added to for external TICK requests
		serverXP = Dranevik.Instance.GetProfile().GetXP();
		serverLevel = Dranevik.Instance.GetProfile().GetLevel();
		externalXP = 0;
		
		
		serverXP = serverXP + externalXP;
		
		
		CheckXP();
	}
	
	private void ProfileButtonPressed()
	{
		serverXP = Dranevik.Instance.GetProfile().GetXP();
		serverLevel = Dranevik.Instance.GetProfile().GetLevel();
		
		CheckXP();
	}
	
	private int severLevelArrayCount;
	private bool leveledUp;
	
	private int previusServerLevel;
	
	private void CheckXP()
	{
		//Used for testing, setting external XP
		bool debugSetCash = false;
		
		if (debugSetCash == true)
		{
			PlayerPrefs.SetInt("cashedXP",0);	
		} else
		{
			Debug.Log("WARING: If the debugSetCash == false and you manually add a massive amount of XP to the server \n then you will see 100+ percent displayed on the level bar and it will stop the looping of the leveling up process.   - This only happens if the save functions are commented out for testing - ");
		}
		
		cashedXP = PlayerPrefs.GetInt("cashedXP");
		
	 	if (serverXP > cashedXP)
		{
			//something has been added externally
			//proceed to level increment if there is enough to add
			
			GetUriForLevel(true);
			
		} else
		{
			//no external XP
			// nothing to do here just show the Levels and exp we have on the server
			
			GetUriForLevel(false);
			
		}
		
		
	}
	
	private bool levelHasBeenSet;

	private void GetUriForLevel(bool newXp)
	{
		
		KiiQuery allLevelsQuery = new KiiQuery();
		KiiBucket levelBucket = Kii.Bucket ("VME_Leveling");
		levelBucket.Query (allLevelsQuery, delegate(KiiQueryResult<KiiObject> result, System.Exception e){
			if (e != null)
			{
				
				// error handling
				Debug.Log("--- There has been an exception when querying level bucket  ---");
				return;
			}
			
			
			// Only the first object in the bucket is used; an empty result would fail here.
			theUri = result[0].Uri;
			
			DownloadLevelingAmount(newXp);	
		});
		
	}
	
	
	private void DownloadLevelingAmount(bool newXp)
	{
		
		
		
		KiiObject levelingObj = KiiObject.CreateByUri(theUri);
		
		levelingObj.Refresh (delegate(KiiObject refreshedObj, System.Exception e){
			
			//error handling
			if (e != null)
			{
				Debug.Log ("--- There has been an exception when getting level amounts ------");
			} else
			{
				
				levelingAmount[0] = (int) refreshedObj["one"];
				levelingAmount[1] = (int) refreshedObj["two"];
				levelingAmount[2] = (int) refreshedObj["three"];
				levelingAmount[3] = (int) refreshedObj["four"];
				levelingAmount[4] = (int) refreshedObj["five"];
				levelingAmount[5] = (int) refreshedObj["six"];
				levelingAmount[6] = (int) refreshedObj["seven"];
				levelingAmount[7] = (int) refreshedObj["eight"];
				levelingAmount[8] = (int) refreshedObj["nine"];
				levelingAmount[9] = (int) refreshedObj["ten"];
				
				bool debugLevelAmounts = false;
				
				if (debugLevelAmounts == true)
				{
					for (int i = 0; i < levelingAmount.Length; i++)
					{
						Debug.Log(levelingAmount[i].ToString());
					}
				}
				
				// Kii levels start at 1 while thresholds start at index 0, so level 1 maps to
				// index 0 and the next threshold is at +1.
				severLevelArrayCount = serverLevel - 1;
				
		
				if (newXp)
				{
					CheckLevelUp();
				} 
				else
				{
					UpdateXPLevelUI(false);
				}
			}
			
			
		});
		
	}
	
	
	private void CheckLevelUp()
	{
		
		//CHECKING TO SEE IF YOU HAVE LEVELED UP
		//check to see if the new xp is positive of the next leveling amount
		//-----
		//if positive then add one to the serverLevel
		//do a quick check to see if more XP has now been introducted from the external and see
		//if its enough to add another level
		//set leveled up to true , so we can play the exsclamation graphic and other incentives
		
		//otherise- 
		//set leveledUp to false so we can update the UI with no super effects
		//set the newly saved cashedXP to the Server XP
	 	
		//Cross references between arrays must show this :
		//For array postions in levelingAmount
		//[0] =  level 0 to 1   [1] = level 1 to 2   [2] = level 2 to 3
		//for example, when we recieve Level 1 back from Kii, this is direclty
		//lined up with [0] so when we sync up the arrays we need to do - serverLevel - 1.
		//Thats why we need to add 1 to the severlevelArrayCount 
		
	 	//Check to see if have enough XP to level up
	 	if (severLevelArrayCount + 1 < levelingAmount.Length && serverXP >= levelingAmount[severLevelArrayCount+1])
		{
			
			//Add one to the levels we have locally
			//for the UI Update
			previusServerLevel = serverLevel;
			serverLevel ++;
			
			//remove the amount of XP needed to level up
			//leave the rest for the next level up, if any exsists 
			serverXP = serverXP - levelingAmount[severLevelArrayCount+1];
			leveledUp = true;
			
		}else
		{
		
			leveledUp = false;
			
			//This will cash the XP from the Server, so we know next time 
			//if the score has gone up externally
			PlayerPrefs.SetInt("cashedXP",serverXP);
			Debug.Log("----- Saveing to the Profile on kii has been commented out above me - You would have saved Level " + serverLevel + " to the players Profile" );
		}
		
		UpdateXPLevelUI(true);
		// Moves on to the next threshold, following the level gained above.
		severLevelArrayCount ++;
	}
	
	
	private void UpdateXPLevelUI(bool newXp)
	{
		
		// At level ten, the highest, there is no next threshold: the last one is shown.
		int amountOfXP = levelingAmount[System.Math.Min(severLevelArrayCount + 1, levelingAmount.Length - 1)];
		
		if (DisplayLevelPercent != null)
		{
			DisplayLevelPercent(serverXP,serverLevel,previusServerLevel ,amountOfXP,leveledUp,newXp);
		}
		
	}
	
	
	
	private void SettingToProfileCB(bool sucessful)
	{
		
		
		if (!sucessful)
		{
			SingletonComponent<Manager>.Instance.uiMan.CreateNoButtonPopUp(Localization.Get("Profile"),Localization.Get("ERROR saving XP or Level"),null);
		} else
		{
			//These booleans allows this bit of code to get visited twice, with it only allowed to run once
		
			if (!levelHasBeenSet)
			{
				Debug.Log("----- Saveing to the Profile on kii has been commented out above me - You would have saved XP " + serverXP + " to the players Profile" );
			
				levelHasBeenSet = true;
			} else
			{
				levelHasBeenSet = false;
			}
		}
		
		
		
			
	}
}
