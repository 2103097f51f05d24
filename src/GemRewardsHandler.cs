/*
 * Tracks gem rewards earned in five apps for the current account, loading and saving them as one
 * profile object through the account manager and paying them into the player's profile on request.
 * Load must finish, with DataLoadedCB setting loaded, before AddReward or CashInGems, which throw
 * otherwise. A lock flag serialises the asynchronous cash-in: while a cash-in awaits its profile
 * callback, further CashInGems requests are stacked and replayed one at a time from that callback,
 * and AddReward throws. dataLoadedEvent fires after each load and after each successful cash-in so
 * listeners can refresh their totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GemRewardsHandler : DRANEVIK.SingletonComponent<GemRewardsHandler>
{
	/// <summary>
	/// Set by Lock and cleared by AddReward after its save or by the cash-in callback; while true a
	/// second Lock throws.
	/// </summary>
	private bool locked = false;

	public bool Locked
	{
		get{ return locked; }
	}

	/// <summary>
	/// Throws rather than waiting, so callers must check locked first when a clash is possible, as
	/// CashInGems does.
	/// </summary>
	private void Lock()
	{
		if(locked)
		{
			Debug.LogError("GemRewardsHandler is already locked");
			throw new UnityException("GemsRewardsHandler is already locked");
		}
		
		locked = true;
	}

	public static event Action dataLoadedEvent;
	
	/// <summary>
	/// True from Save until SavedCB runs; Load and DataLoadedCB only log if it is still set and
	/// then overwrite the counts.
	/// </summary>
	private bool unsaved = false;
	/// <summary>
	/// Set only by DataLoadedCB; until then GetReward and GetDisplayReward report zero.
	/// </summary>
	private bool loaded = false;
	
	private int creatorGems 	= 0;
	private int videoGems 		= 0;
	private int tennisGems 		= 0;
	private int tumbleGems 		= 0;
	private int dranevikGems 		= 0;

	/// <summary>
	/// Created on the first request that arrives while locked; as a stack it replays the latest
	/// request first.
	/// </summary>
	private Stack<int> cashInGemsQueue;
	
	public void Load()
	{
		if(unsaved)
		{
			Debug.LogError("Overrwriting unsaved gems");
		}
		
		DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.LoadObjectData(
			DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.CurrentUsername,
			"VME_Profile",
			"VME_OBJ_GEM_REWARD",
			DataLoadedCB,
			FailedLoadCB,
			false,
			true);
	}
	/// <summary>
	/// Keys missing from the stored object read as zero, so a new account starts with no gems in
	/// any app.
	/// </summary>
	private void DataLoadedCB(SerialisedData data)
	{
		if(unsaved)
		{
			Debug.LogError("Overrwriting unsaved gems");
		}
		
		creatorGems = data.GetInt("CreatorGems", 0);
		videoGems 	= data.GetInt("VideoGems",   0);
		tennisGems 	= data.GetInt("TennisGems",  0);
		tumbleGems 	= data.GetInt("TumbleGems",  0);
		dranevikGems 	= data.GetInt("DranevikGems",  0);
		
		loaded = true;
		
		if(dataLoadedEvent != null)
		{
			dataLoadedEvent();
		}
	}
	private void FailedLoadCB()
	{
		Debug.LogError("Failed to load gem rewards");
	}

	/// <summary>
	/// Only the creator count grows here, and Lock throws if a cash-in is waiting on its callback.
	/// The lock is released as soon as Save returns, not when the save completes.
	/// </summary>
	public void AddReward(int number)
	{
		if(!loaded)
		{
			Debug.LogError("GemRewardsHandler is not loaded");
			throw new UnityException("GemsRewardsHandler is not loaded");
		}
		
		Lock();
		
		creatorGems += number;

		Save();

		locked = false;
	}


	/// <summary>
	/// Negative or out-of-range indices get a reward of zero from GetReward and return here with
	/// only a log.
	/// </summary>
	public void CashInGems(int which)
	{
		if(!loaded)
		{
			Debug.LogError("GemRewardsHandler is not loaded");
			throw new UnityException("GemsRewardsHandler is not loaded");
		}
		
		if(GetReward(which) <= 0)
		{
			Debug.LogError("No unclaimed gems...");
			return;
		}

		// Stacked indices are not checked again until the running cash-in succeeds.
		if(locked)
		{
			if(cashInGemsQueue == null)
			{
				cashInGemsQueue = new Stack<int>();
			}
			
			cashInGemsQueue.Push(which);
		}
		else
		{
			Lock();
			// The animation starts before the profile confirms, using the amount read now; the
			// count is only zeroed once AddGems reports success.
			DisplayGemBux.Instance.AnimateAddGems(GetReward(which));


			DRANEVIK.Dranevik.Instance.GetProfile().AddGems(GetReward(which), delegate(bool success) {
				if(success)
				{
					switch(which)
					{
						case 0: dranevikGems 	= 0; break;
						case 1: creatorGems = 0; break;
						case 2: videoGems 	= 0; break;
						case 3: tennisGems 	= 0; break;
						case 4:	tumbleGems 	= 0; break;
						default: Debug.LogError("Invalid selection"); break;
					}				
					
					// Reuses the load event so displays re-read the now-zeroed count.
					if(dataLoadedEvent != null)
					{
						dataLoadedEvent();
					}
					Save();
					DisplayGemBux.Instance.Show();
					
					// Requests for apps with nothing left (e.g. the one just cashed) are dropped.
					while(cashInGemsQueue != null && cashInGemsQueue.Count > 0 && GetReward(cashInGemsQueue.Peek()) <= 0)
					{
						cashInGemsQueue.Pop();
					}
					
					// The lock is dropped first because the nested CashInGems call takes it again
					// through Lock, which would throw. Example: while app 2 is cashing, requests
					// for 3 then 2 are stacked; after 2 succeeds the top entry 2 is popped as
					// empty and app 3 is cashed next.
					if(cashInGemsQueue != null && cashInGemsQueue.Count > 0)
					{
						locked = false;
						CashInGems(cashInGemsQueue.Pop());
					}
					else
					{
						locked = false;
					}
				}
				else
				{
					// On failure the counts stay as they were and any stacked requests wait for a
					// later successful cash-in.
					locked = false;
				}
			});
		}
	}

	/// <summary>
	/// Only starts the save; SaveFunction fills the data when the account manager calls it, and
	/// SavedCB clears unsaved afterwards.
	/// </summary>
	private void Save()
	{
		unsaved = true;

		DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.SaveObjectData(
			DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.CurrentUsername,
			"VME_Profile",
			"VME_OBJ_GEM_REWARD",
			SaveFunction,
			SavedCB,
			true);
	}

	/// <summary>
	/// Key names must match those read in DataLoadedCB, or saved counts come back as zero.
	/// </summary>
	private void SaveFunction(SerialisedData data)
	{
		data.Set("CreatorGems", creatorGems);
		data.Set("VideoGems", 	videoGems);
		data.Set("TennisGems", 	tennisGems);
		data.Set("TumbleGems", 	tumbleGems);
		data.Set("DranevikGems", 	dranevikGems);
	}

	private void SavedCB()
	{
		unsaved = false;
	}

	/// <summary>
	/// Example: creator 3 and video 2 with the rest zero gives 5; before loading it is 0.
	/// </summary>
	public int GetDisplayReward()
	{
		int total = 0;
		
		if(loaded)
		{
			total += creatorGems;
			total += videoGems;
			total += tennisGems;
			total += tumbleGems;
			total += dranevikGems;
		}
		
		return total;
	}

	//	0: dranevik
	//	1: creator
	//	2: video
	//	3: tennis
	//	4: tumble
	public int GetReward(int which)
	{
		// Both an unloaded handler and an index outside 0 to 4 fall through to zero.
		if(loaded)
		{
			switch(which)
			{
			case 0: return dranevikGems;
			case 1: return creatorGems;
			case 2: return videoGems;
			case 3: return tennisGems;
			case 4: return tumbleGems;
			}
		}

		return 0;
	}
	
	/// <summary>
	/// Logs and returns an empty string when there is nothing to claim; otherwise the localised
	/// text is used as a format string with the reward as argument zero.
	/// </summary>
	public string GetString(int which)
	{
		if(GetReward(which) == 0)
		{
			Debug.LogError("Get reward is zero: " + which);
			return string.Empty;
		}
		return string.Format(Localization.Get(AppName(which)), GetReward(which));
	}
	
    /// <summary>
    /// Maps the same indices as GetReward to localisation keys; an unknown index logs and yields an
    /// empty key.
    /// </summary>
    private string AppName(int which)
    {
        switch(which)
        {
            case 0: return "kDranevikGemsReward";
            case 1: return "kCreatorGemsReward";
            case 2: return "kVideoGemsReward";
            case 3: return "kTennisGemsReward";
            case 4: return "kTumbleGemsReward";
            default: Debug.LogError("Unrecognised app id " + which); return string.Empty;
        }
    }

    /// <summary>
    /// Scans upward from which to index 4 and returns the first app holding gems. Example: only
    /// tennis (3) holds gems and which is 1, so 1 and 2 are skipped and 3 is returned; a which of 5
    /// or below 0 gives -1 at once.
    /// </summary>
    public int GetNextWhich(int which)
    {
        while(which >= 0 && which < 5)
		{
			if(GetReward(which) > 0)
			{
				return which;
			}

			++which;
		}
        
        return -1;
    }
   
    public string GetDisplayString()
    {
        if(GetDisplayReward() == 0)
        {
            return "No gems to collect";
        }
        else
        {
            // Apps are listed as Creator, Video, Tennis, Temple Tumble, Dranevik, which is not the
            // index order used by GetReward.
            bool hadFirst = false;
            // hadFirst chooses ", " before every part after the first and a single space before
            // the first. Example: creator 3 and tennis 2 give "You earned 3 gems in Creator, 2
            // gems in Tennis, tap to collect them!"
            string rewards = "You earned";

            if(creatorGems != 0)
            {
                rewards += " " + creatorGems + " gems in Creator";
                hadFirst = true;
            }
            if(videoGems != 0)
            {
                if(hadFirst)
                {
                    rewards += ", ";
                }
                else
                {
                    rewards += " ";
                }

                rewards += videoGems + " gems in Video";
                hadFirst = true;
            }
            if(tennisGems != 0)
            {
                if(hadFirst)
                {
                    rewards += ", ";
                }
                else
                {
                    rewards += " ";
                }

                rewards += tennisGems + " gems in Tennis";
                hadFirst = true;
            }
            if(tumbleGems != 0)
            {
                if(hadFirst)
                {
                    rewards += ", ";
                }
                else
                {
                    rewards += " ";
                }

                rewards += tumbleGems + " gems in Temple Tumble";
                hadFirst = true;
            }
            if(dranevikGems != 0)
            {
                if(hadFirst)
                {
                    rewards += ", ";
                }
                else
                {
                    rewards += " ";
                }

                rewards += dranevikGems + " gems from Dranevik";
                hadFirst = true;
            }
        
            rewards += ", tap to collect them!";
            
            return rewards;
        }
    }
}
