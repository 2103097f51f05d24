/*
 * Keeps the player's profile record (currency, XP, level, wallpaper, avatar slot bookkeeping, last
 * gem gift) and a smaller settings record, and moves both to and from named objects through
 * ExternalData. A load goes LoadObjectData, then SetData, then the instance SetProfileData, which
 * fills missing keys through Validate, reads each key and hands the result back to the shared
 * profile reached through Dranevik.Instance. A save goes the other way, through SetObject into the
 * static writer overload. Results are reported through static events, and an unreadable profile
 * triggers a hard reset that rebuilds a default male slot and saves it. SecurelyModify chains a
 * load, a caller edit and a save on a copy, and the live profile is replaced only from inside its
 * callbacks.
 */
using UnityEngine;
using System;
using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
    public class ProfileConfig
    {
    }

    /// <summary>
    /// Holds the in-memory profile. The profile keeps one instance, reached through
    /// Dranevik.Instance.GetProfile().GetProfileData(), and SetData and SetObject read and update
    /// that instance in place.
    /// </summary>
    public class ProfileData
    {
        #region Static Variables

        /// <summary>
        /// Has no initializer, so it is 0 unless it is assigned before use. The field initializers,
        /// the constructor and Validate read it at the moment they run, so a later change does not
        /// affect objects that already exist.
        /// </summary>
        public static int Default_VBux;
        public static int Default_Gems = 2000;
        /// <summary>
        /// Every load and save of this record uses this object name, in whichever bucket is passed.
        /// Records stored under a different name would not be read.
        /// </summary>
        public static string DATA_NAME = "VME_OBJ_PROFILE_DATA";

        /// <summary>
        /// When false, the Debug.Log and VLog.log calls in this class are skipped. Error logs are
        /// not affected.
        /// </summary>
        static bool bDebug = false;

        // Events that can happen
        public static event Action dataLoadedEvent;
        /// <summary>
        /// It is passed by value into SaveObjectData when a save starts, so only handlers
        /// subscribed before that call are invoked.
        /// </summary>
        public static event Action dataSavedEvent;
        /// <summary>
        /// Raised only by FailLoad, which handles a failed Load(bucketName). The other loaders
        /// report failure through their own callbacks.
        /// </summary>
        public static event Action dataFailLoadEvent;
        public static event Action dataValidatedEvent;

        public static int FemaleSlot = 1;
        public static int MaleSlot = 2;

        /// <summary>
        /// Set to true by the hard-reset path in SetProfileData. Nothing in this class sets it back
        /// to false.
        /// </summary>
        public static bool hardResetAccount = false;

        #endregion

        #region Public Variables

        public int xp;
        public int level = 1;
        public int vbux = Default_VBux;
        public int gems = Default_Gems;
        public int wallpaper;
        public int numSlots = 1;
        /// <summary>
        /// The loader treats 0 as "no slot chosen yet", which lets the stored value replace it.
        /// </summary>
        public int activeSlot;
        /// <summary>
        /// The writer never stores this field. Each load recomputes it from the stored object's
        /// creation time.
        /// </summary>
        public string birthday = string.Empty;
        /// <summary>
        /// Starts with the marker "X". When the stored value cannot be read, the loader rebuilds it
        /// by appending one digit per extra slot.
        /// </summary>
        public string usedSlots = "X";
        public string lastGemGift = string.Empty;

        #endregion

        #region Constructors and Destructors

        public ProfileData()
        {
            xp = 0;
            level = 1;
            vbux = Default_VBux;
            gems = Default_Gems;
            wallpaper = 0;
            numSlots = 1;
            activeSlot = 0;
            birthday = string.Empty;
            usedSlots = "X";
            lastGemGift = string.Empty;
        }

        /// <summary>
        /// Copies each field in turn. All fields are value types or immutable strings, so the copy
        /// shares no mutable state with its source, and SecurelyModify relies on this to edit a
        /// snapshot. A null argument throws NullReferenceException.
        /// </summary>
        public ProfileData(ProfileData profData)
        {
            xp = profData.xp;
            level = profData.level;
            vbux = profData.vbux;
            gems = profData.gems;
            wallpaper = profData.wallpaper;
            numSlots = profData.numSlots;
            activeSlot = profData.activeSlot;

            birthday = profData.birthday;
            usedSlots = profData.usedSlots;
            lastGemGift = profData.lastGemGift;
        }

        #endregion

        #region Other Functions

        // Check the serialised data is valid
        static void Validate(ProfileData profData, SerialisedData obj)
        {
            // Writes defaults into obj itself, and only for keys that are missing, using the
            // constructor's values. Existing values are kept even if they have the wrong type.
            // prof_xp and prof_level get no default here; the loader's own catch handles them
            // instead. profData is used only in the null check.
            if (null != profData && null != obj)
            {
                // Default VBUX
                if (!ExternalData.KeyExists(obj, "prof_vbux"))
                    obj["prof_vbux"] = Default_VBux;

                // Default Gems
                if (!ExternalData.KeyExists(obj, "prof_gems"))
                    obj["prof_gems"] = Default_Gems;

                // Wallpaper
                if (!ExternalData.KeyExists(obj, "prof_wallpaper"))
                    obj["prof_wallpaper"] = 0;

                // Slot data - Selecting & Number
                // Number
                if (!ExternalData.KeyExists(obj, "prof_num_slots"))
                    obj["prof_num_slots"] = 1;
                // Selecting
                if (!ExternalData.KeyExists(obj, "prof_active_slot"))
                    obj["prof_active_slot"] = 0;

                // Used Slots
                if (!ExternalData.KeyExists(obj, "prof_used_slots"))
                    obj["prof_used_slots"] = "X";

                // Last Gem Gift
                if (!ExternalData.KeyExists(obj, "prof_last_gem_gift"))
                    obj["prof_last_gem_gift"] = string.Empty;
            }
        }
        
        // Sets the profile data from the given serialised data array
        private bool SetProfileData(SerialisedData obj)
        {
            // Returns true only when every read succeeds. A null obj skips everything and returns
            // false with the fields unchanged. Any exception outside the three separately guarded
            // reads lands in the hard-reset catch.
            if (null != obj)
            {
                bool bReadGems = false;
                // Runs before any read, so the reads below find a default value instead of a
                // missing key.
                Validate(this, obj);
                try
                {
                    // Needs to remove inconsistency, sometimes the serialiser returns long and sometimes int.
                    vbux = ExternalData.GetAsInt(obj, "prof_vbux");
                    // Missing keys got their defaults from Validate above; an unreadable value
                    // jumps straight to the hard reset below.
                    gems = ExternalData.GetAsInt(obj, "prof_gems");
                    bReadGems = true;

                    wallpaper = ExternalData.GetAsInt(obj, "prof_wallpaper");

                    // Slot Data
                    // Number
                    numSlots = ExternalData.GetAsInt(obj, "prof_num_slots");
                    // Used Slots
                    try { usedSlots = ExternalData.GetAsString(obj, "prof_used_slots"); }
                    catch (Exception) { 
                        // Rebuilds the used-slot string from numSlots when it cannot be read. For
                        // example, numSlots 3 gives "X" + "1" + "2" = "X12", and numSlots 1 gives
                        // just "X".
                        usedSlots = "X";
                        for(int i=1; i != numSlots; ++i)
                            usedSlots += i.ToString(); 
                    }

                    // XP and Level
                    try
                    {
                        xp = ExternalData.GetAsInt(obj, "prof_xp");
                        level = ExternalData.GetAsInt(obj, "prof_level");
                    }
                    catch (Exception) { 
                        // XP and level fall back together. If XP was read but the level failed,
                        // the XP value just read is replaced with 0 as well.
                        xp = 0;
                        level = 1;
                    }

                    // Selecting
                    int currentActiveSlot = activeSlot;
                    activeSlot = ExternalData.GetAsInt(obj, "prof_active_slot");
                    // A nonzero slot already held in memory wins over the stored one. For example,
                    // memory 2 and stored 1 keeps 2, while memory 0 and stored 1 takes 1.
                    // Load(data, ...) and SecurelyModify load into objects that may already hold a
                    // slot, so that choice survives the reload.
                    if (currentActiveSlot != activeSlot && currentActiveSlot != 0)
                    {
                        // We should save out our activeSlot
                        activeSlot = currentActiveSlot;
                    }
                    // Override this if needed
                    if (SingletonComponent<LoadingManager>.Instance.State == LoadingState.Profile)
                    {
                        // During the Profile loading state, an application parameter named Slot
                        // replaces whatever slot was chosen above.
                        string param = ApplicationParametersManager.Instance.GetParam("Slot");
                        if (param != null)
                        {
                            Debug.LogError("Overriding active slot");
                            activeSlot = int.Parse(param);
                        }
                    }

                    // Last Gem Gift
                    try { lastGemGift = ExternalData.GetAsString(obj, "prof_last_gem_gift"); }
                    catch (Exception) { lastGemGift = string.Empty; }


                    // Write out the date we created the account
                    System.DateTime dtStartEpoch = new System.DateTime(1970, 1, 1);
                    // CreatedTime is treated as milliseconds since the Unix epoch. "d" formats the
                    // date with the current culture's short date pattern, so the text depends on
                    // the device locale.
                    System.DateTime dtUTC = dtStartEpoch.AddMilliseconds(obj.CreatedTime);
                    birthday = dtUTC.ToString("d");

                    if (bDebug)
                        Debug.Log("Loaded profile data, gems: " + gems + " vbux: " + vbux);

                    return true;
                }
                catch (Exception e)
                {
                    
                    //this data belongs to accounts with currupt data, they need to be reset.
                    Debug.LogError("HARD resetting account data");

                    // Wipe out the accountdata
                    AccountManager.ClearCache();
                    
                    // Rebuilds the account from scratch. It clears the account cache, loads the
                    // default male avatar definition, resets the inventory, creates slot 1 as
                    // male, assigns the loaded definition to that slot and selects it.
                    DranevikData data = DranevikDefs.Instance.LoadDranevikData("Dranevik_Male1.json", Sex.Male);

                    Dranevik.Instance.GetProfile().SetDefaultInventory();
					
                    Dranevik.Instance.GetProfile().CreateDranevikData(1, Sex.Male, true);
                    Dranevik.Instance.GetProfile().SetDranevikData(data, DranevikData.CreateSlotName(1));
                    // Sets the slot on whatever object the profile currently returns. That is not
                    // necessarily this instance, because SecurelyModify and Load(data, ...) load
                    // into their own objects.
                    Dranevik.Instance.GetProfile().GetProfileData().activeSlot = 1;

                    // Make sure the default name is the same as the CorrectUsername
                    SingletonComponent<AccountManager>.Instance.AccountRegistered(SingletonComponent<AccountManager>.Instance.CurrentUsername);

                    // Saves the rebuilt profile before the environment field is tagged.
                    Dranevik.Instance.GetProfile().Save(true, false);

                    // Mark the user as belonging to the live environment
                    KiiUserCallback newCB = (user, e2) =>
                    {
                    };
                    UserFields fields = new UserFields();
                    fields[ExternalData.USER_ENVIRONMENT] = "LIVE";
                    // Tags the user's environment field; the result callback is empty, so a failed
                    // update goes unnoticed. Offline there is no signed-in user to tag.
                    if (KiiUser.CurrentUser != null)
                        KiiUser.CurrentUser.Update(null, fields, newCB);

                    // Set only after the rebuild and save calls above have returned. The method
                    // still returns false afterwards.
                    hardResetAccount = true;

                    // Logged after the reset, so the message shows the exception that caused it.
                    Debug.LogError("Error Reading ProfileData: " + e.ToString());
                }
            }

            if (bDebug)
                Debug.Log("Loaded profile data, gems: " + gems + " vbux: " + vbux);

            // Reached after a hard reset or when obj was null. SetData ignores the result, so its
            // listeners cannot tell this case from a successful read.
            return (false);
        }

        // Sets the given serialised data from the profile data array
        private static void SetProfileData(SerialisedData obj, ProfileData profData, bool bNewUser, bool notSafe = false)
        {
            if (null != profData && null != obj)
            {
                try
                {
                    string strUnsafe = "false";
                    string strOffline = "false";
                    if (notSafe)
                        strUnsafe = "true";
                    if (obj as OfflineSerialisedData != null)
                        strOffline = "true";

                    // The currency and progress keys (vbux, gems, xp, level) are guarded. When
                    // notSafe is false they are written directly. When notSafe is true they are
                    // written only into an OfflineSerialisedData, with UnsafeSet raised around the
                    // writes, and skipped for any other object. The remaining keys are always
                    // written.
                    if (!notSafe)
                    {
                        // VBUX and Gems
                        obj["prof_vbux"] = profData.vbux;
                        obj["prof_gems"] = profData.gems;

                        // XP and Level
                        obj["prof_xp"] = profData.xp;
                        obj["prof_level"] = profData.level;
                    }
                    else if (obj as OfflineSerialisedData != null)
                    {
                        (obj as OfflineSerialisedData).UnsafeSet = true;

                        // VBUX and Gems
                        obj["prof_vbux"] = profData.vbux;
                        obj["prof_gems"] = profData.gems;

                        // XP and Level
                        obj["prof_xp"] = profData.xp;
                        obj["prof_level"] = profData.level;

                        (obj as OfflineSerialisedData).UnsafeSet = false;
                    }
                    // Wallpaper
                    obj["prof_wallpaper"] = profData.wallpaper;

                    // Slot data - Selecting, Number & Used
                    obj["prof_num_slots"] = profData.numSlots;
                    obj["prof_active_slot"] = profData.activeSlot;
                    obj["prof_used_slots"] = profData.usedSlots;

                    // Last Gem Gift
                    obj["prof_last_gem_gift"] = profData.lastGemGift;
 
                }
                catch (Exception e)
                {
                    // A write that throws is logged and swallowed. obj keeps whatever keys were
                    // written before the throw, and the caller gets no signal.
                    VLog.error("Error Writing ProfileData: " + e.ToString());
                }
            }

            if (bDebug)
            {
                Debug.Log("Saving profile data, gems: " + profData.gems + " vbux: " + profData.vbux);
            }
        }

        // The custom display for this class
        public override string ToString()
        {
            // Placeholder {9} is the level, which is the last argument, so the indices do not
            // follow the argument order.
            return string.Format("ProfileData:\n\tXP: {0}\n\tLevel: {9}\n\tVBUX: {1}\n\tGems: {2}\n\tWallpaper: {3}\n\tNumber of Slots: {4}\n\tActive Slot: {5}\n\tActive Slot: {6}\n\tLast gem gift: {7}\n\t(Birthday: {8})\n", xp, vbux, gems, wallpaper, numSlots, activeSlot, usedSlots, lastGemGift, birthday, level);
        }

        // Uses the externaldata to load and set the data
        static void SetData(SerialisedData obj)
        {
            // Loads into the profile's own instance, then hands that instance back through
            // SetProfileData. dataLoadedEvent fires whether the read succeeded or caused a hard
            // reset, because the bool result is not checked.
            ProfileData data = Dranevik.Instance.GetProfile().GetProfileData();
            if (null != data)
            {
                data.SetProfileData(obj);
                Dranevik.Instance.GetProfile().SetProfileData(data);
                if (bDebug)
                {
                    VLog.log("ProfileData - SetData: " + data.ToString());
                }
                if (null != dataLoadedEvent)
                    dataLoadedEvent();
            }
            else Debug.LogError("Nothing to save");
        }

        // Uses externaldata to load and set the data
        static void SetObject(SerialisedData obj, bool bNewUser, bool notSafe = false)
        {
            // Reads the live instance when ExternalData invokes the callback, so the save stores
            // whatever is in memory at that moment.
            ProfileData data = Dranevik.Instance.GetProfile().GetProfileData();
            if (null != data)
            {
                if (bDebug)
                {
                    VLog.log("ProfileData - SetObject: {0}, New User: {1}", data.ToString(), bNewUser);
                }
                SetProfileData(obj, data, bNewUser, notSafe);
            }
            else Debug.LogError("Nothing to save");
        }

        // Called when the loading fails, use to create data
        static void FailLoad()
        {
            // Creates or resets no data itself; recovery is left to the subscribers of
            // dataFailLoadEvent.
            ProfileData data = Dranevik.Instance.GetProfile().GetProfileData();
            if (null != data && bDebug)
            {
                VLog.log("ProfileData - FailLoad: " + data.ToString());
            }

            if (null != dataFailLoadEvent)
                dataFailLoadEvent();
        }

        // Start the load process
        public static void Load(string bucketName)
        {
            if (bDebug)
                VLog.log("ProfileData - Load");
            // The gem rewards load is started after this call returns, whatever the outcome of the
            // profile load.
            ExternalData.LoadObjectData(bucketName, DATA_NAME, obj => { SetData(obj); }, () => { FailLoad(); }, false, false);

            SingletonComponent<GemRewardsHandler>.Instance.Load();
        }

        /// <summary>
        /// Reads the profile bucket into a caller-supplied object, without touching the live
        /// profile or raising events. successCallback receives true even when the read ended in a
        /// hard reset, because SetProfileData's result is ignored.
        /// </summary>
        public static void Load(ProfileData data, System.Action<bool> successCallback)
        {
            ExternalData.LoadObjectData(DranevikProfile.PROFILE_BUCKET_NAME, DATA_NAME, obj => 
            {   
                // Load the data into the given profile data
                data.SetProfileData(obj);
                successCallback(true);
            }, 
            () => { successCallback(false); }, false, true);
        }

        /// <summary>
        /// Works on a copy of the live profile. The stored values are loaded into the copy, keeping
        /// a nonzero in-memory active slot, and successCallback edits it and returns whether to
        /// save. On true, the copy is written back; when the save completes it becomes the live
        /// profile before finishedCallback and dataLoadedEvent run. If SaveObjectData returns
        /// false, failureCallback is called. On false, the freshly loaded copy still replaces the
        /// live profile and dataLoadedEvent fires, but finishedCallback is not called. A failed
        /// load calls failureCallback.
        /// </summary>
        public static void SecurelyModify(System.Func<ProfileData, bool> successCallback, Action failureCallback, Action finishedCallback)
        {

            ProfileData data = new ProfileData(Dranevik.Instance.GetProfile().GetProfileData());
            ExternalData.LoadObjectData(DranevikProfile.PROFILE_BUCKET_NAME, DATA_NAME, obj =>
            {   
                // Load the data into the given profile data
                data.SetProfileData(obj);
                if (successCallback(data))
                {
                    if (!ExternalData.SaveObjectData(DranevikProfile.PROFILE_BUCKET_NAME, DATA_NAME, obj2 =>
                    {
                        // Update our data
                        SetProfileData(obj2, data, false, false);
                    }, 
                    () =>
                    {
                        Dranevik.Instance.GetProfile().SetProfileData(data);

                        if (null != finishedCallback)
                            finishedCallback();
                        if (null != dataLoadedEvent)
                            dataLoadedEvent();
                    },
                    true))
                    {
                        failureCallback();
                    }
                }
                else
                {
                    Dranevik.Instance.GetProfile().SetProfileData(data);

                    if (null != dataLoadedEvent)
                        dataLoadedEvent();
  
                }
            },
            () => { failureCallback(); }, false, true);

        }

        // Start the save process
        public static void Save(string bucketName, bool bNewUser, bool notSafe = false)
        {
            if (bDebug)
                VLog.log("ProfileData - Save");
            // notSafe decides how the currency and progress keys are written, as described in the
            // static SetProfileData.
            ExternalData.SaveObjectData(bucketName, DATA_NAME, obj => { SetObject(obj, bNewUser, notSafe); }, dataSavedEvent, false);
        }


        public static void HardSave()
        {
            // Equivalent to Save into the profile bucket with notSafe false, so every key,
            // including currency and progress, is written.
            ExternalData.SaveObjectData(DranevikProfile.PROFILE_BUCKET_NAME, DATA_NAME, obj => { SetObject(obj, false, false); }, dataSavedEvent, false);
        }

        #endregion
    }

    /// <summary>
    /// Follows the same load and save pattern as ProfileData for two settings, but without a step
    /// that fills in missing keys.
    /// </summary>
    public class SettingsData
    {
        #region Static Variables

        private static string DATA_NAME = "VME_OBJ_SETTINGS_DATA";

        // All the events that can happen
        public static event Action dataLoadedEvent;
        public static event Action dataSavedEvent;
        public static event Action dataFailLoadEvent;

        static bool bDebug = false;

        #endregion

        #region Public Variables

        public bool downloadWarn = DranevikSettings.WarnDownloadDefault;
        public int skinQuality = 0;

        #endregion

        #region Constructors and Destructors

        public SettingsData()
        {
            downloadWarn = DranevikSettings.WarnDownloadDefault;
            skinQuality = 0;
		}

        public SettingsData(SettingsData settingsData)
        {
            downloadWarn = settingsData.downloadWarn;
            skinQuality = settingsData.skinQuality;
        }

        #endregion

        #region Other Functions

        // Sets the settings data from the given serialised data array
        private static void SetSettingsData(SettingsData settingsData, SerialisedData obj)
        {
            // Both values are read straight into the passed instance, which in SetData is the
            // profile's own. If the second read throws, downloadWarn has already changed but the
            // profile setter is skipped. dataLoadedEvent fires in every case, including null
            // input.
            if (null != settingsData && null != obj)
            {
                try
                {
                    settingsData.downloadWarn = ExternalData.GetAsBool(obj, "prof_downloadWarn");
                    settingsData.skinQuality = ExternalData.GetAsInt(obj, "prof_skinQuality");
                    Dranevik.Instance.GetProfile().SetSettingsData(settingsData);
                }
                catch (Exception e) { VLog.error("Error Reading SettingsData: " + e.ToString()); }
            }

            if (null != dataLoadedEvent)
                dataLoadedEvent();
        }

        // Sets the given serialised data from the settings data array
        private static void SetSettingsData(SerialisedData obj, SettingsData settingsData)
        {
            // The two overloads differ only in parameter order: (obj, data) writes and (data, obj)
            // reads.
            if(null != settingsData && null != obj)
            {
                try
                {
                    // Download Warn Settings
                    obj["prof_downloadWarn"] = settingsData.downloadWarn;
                    obj["prof_skinQuality"] = settingsData.skinQuality;
                }
                catch (Exception e) { VLog.error("Error Writing SettingsData: " + e.ToString()); }
            }
        }

        // The custom display for this class
        public override string ToString()
        {
            return string.Format("SettingsData:\n\tDownload Warn: {0}\tSkin Quality: {1}", downloadWarn, skinQuality);
        }

        // Uses the externaldata to load and set the data
        static void SetData(SerialisedData obj)
        {
            // Unlike ProfileData.SetData, a null settings object is skipped silently and no event
            // fires.
            SettingsData data = Dranevik.Instance.GetProfile().GetSettingsData();
            if (null != data)
            {
                if (bDebug)
                {
                    VLog.log("SettingsData - SetData: " + data.ToString());
                }
                SetSettingsData(data, obj);
            }
        }

        // Uses the externaldata to load and set the data
        static void SetObject(SerialisedData obj)
        {
            SettingsData data = Dranevik.Instance.GetProfile().GetSettingsData();
            if (null != data)
            {
                if (bDebug)
                {
                    VLog.log("SettingsData - SetObject: " + data.ToString());
                }
                SetSettingsData(obj, data);
            }
        }

        // Called when the loading fails, use to create data
        static void FailLoad()
        {
            SettingsData data = Dranevik.Instance.GetProfile().GetSettingsData();
            if (null != data && bDebug)
            {
                VLog.log("SettingsData - FailLoad: " + data.ToString());
            }

            if (null != dataFailLoadEvent)
                dataFailLoadEvent();
        }

        // Start the load process
        public static void Load(string bucketName)
        {
            if (bDebug)
                VLog.log("SettingsData - Load");
            ExternalData.LoadObjectData(bucketName, DATA_NAME, obj => { SetData(obj); }, () => { FailLoad(); }, false, false);
        }

        // Start the save process
        public static void Save(string bucketName)
        {
            if (bDebug)
                VLog.log("SettingsData - Save");
            ExternalData.SaveObjectData(bucketName, DATA_NAME, obj => { SetObject(obj); }, dataSavedEvent, false);
        }

        #endregion
    }
}
