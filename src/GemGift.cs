/*
 * A daily free-gem tile. Init finds the child icon and labels, wires the icon's button to
 * GemGiftCB, and then loads reward data when online or shows not signed in. The private state
 * property drives every visual change and acts only when the value differs. While Loading, Update
 * spins the icon. GemInfoReceived sets the reward and picks Available or NotAvailable from the
 * profile. A tap while Available claims the gift, and GemGiftSuccessCB raises gemsUpdatedEvent or
 * shows a popup.
 */
#define DEBUG_LEVEL_WARN


using UnityEngine;
using System;

public class GemGift : MonoBehaviour
{
    private enum State
    {
        Loading,
        Available,
        NotAvailable,
        NotSignedIn,
        Error,
    }


    private UISprite mIcon;
    private UILabel mTitle;
    private UILabel mInfo;

    /// <summary>
    /// The spin angle in degrees, reset to 0 whenever Loading begins.
    /// </summary>
    private float timer;
    /// <summary>
    /// Stays 10 until GemInfoReceived overrides it.
    /// </summary>
    private int todaysReward = 10;

    public string loadingString;
    public string availableString;
    public string notAvailableString;
    public string notSignedInString;

    public Color availableColour;
    public Color notAvailableColour;

    public Color availableHeaderColour;
    public Color notAvailableHeaderColour;


    public UILabel headerLabel;

    /// <summary>
    /// Starts as Error, which has no case, so the first real state always runs its visuals.
    /// </summary>
    private State _state = State.Error;

    /// <summary>
    /// Children named Icon, HeaderLabel and FootLabel must exist. Loading is set before the online
    /// check, so the tile spins until a reply or NotSignedIn.
    /// </summary>
    public void Init()
    {
        GameObject mIconObj = transform.FindChild("Icon").gameObject;
        mIcon = mIconObj.GetComponent<UISprite>();

        mTitle = transform.FindChild("HeaderLabel").GetComponent<UILabel>();
        mInfo = transform.FindChild("FootLabel").GetComponent<UILabel>();
        mInfo.alignment = NGUIText.Alignment.Center;


        state = State.Loading;
        todaysReward = 10;
        gameObject.name = "GiftItem";

        transform.localScale = new Vector3(1.5f, 1.5f, 1);

        DRANEVIK.CustomButton button = mIconObj.GetComponent<DRANEVIK.CustomButton>();
        button.PressReleasedCallBack = GemGiftCB;

        if (DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.CurrentlyOnline)
        {
            // The reply arrives later through GemInfoReceived.
            DRANEVIK.ExternalData.LoadAppObjectData("VME_Gem_Gift_Info_DEV", (obj) => { GemInfoReceived(obj); }, false);
        }
        else
        {
            state = State.NotSignedIn;
        }
    }

    void Update()
    {
        if (state == State.Loading)
        {
            // Turns 300° per second; at a deltaTime of 0.02 that is 6° per frame.
            timer -= 300 * Time.deltaTime;

            if (mIcon != null)
            {
                mIcon.transform.localEulerAngles = new Vector3(0,0,timer);
            }
        }
    }

    /// <summary>
    /// If this runs before Init, mIcon is null, so _state changes but the visuals stay untouched.
    /// </summary>
    void OnEnable()
    {
        if (DRANEVIK.Dranevik.Instance.GetProfile().GiftAvailable(null))
        {
            state = State.Available;
        }
        else
        {
            state = State.NotAvailable;
        }
    }

    /// <summary>
    /// Static, so subscribers hear claims from every tile.
    /// </summary>
    public static event Action gemsUpdatedEvent;

    /// <summary>
    /// Switching to Loading before the claim makes repeat taps during the claim fall through.
    /// </summary>
    void GemGiftCB(GameObject obj, string data)
    {
        if (state == State.Available)
        {
            state = State.Loading;
            DRANEVIK.Dranevik.Instance.GetProfile().ClaimGemGift(todaysReward, GemGiftSuccessCB);
        }
    }

    void GemGiftSuccessCB(bool success)
    {
        if (success)
        {
            if (gemsUpdatedEvent != null)
            {
                gemsUpdatedEvent();
            }

            state = State.NotAvailable;
        }
        else
        {
            // A failed claim while online is treated as already claimed; offline it becomes
            // NotSignedIn.
            if (DRANEVIK.SingletonComponent<DRANEVIK.AccountManager>.Instance.CurrentlyOnline) 
            {
                DRANEVIK.SingletonComponent<DRANEVIK.UIManager>.Instance.CreateOneButtonPopUp(Localization.Get("kFreeGemsOnce"), Localization.Get("kFreeGemsOnceDesc"), Localization.Get("kOK"), null, null, null);
                state = State.NotAvailable;
            }
            else
            {
                DRANEVIK.SingletonComponent<DRANEVIK.UIManager>.Instance.CreateOneButtonPopUp(Localization.Get("kError"), Localization.Get("kInternetRequired"), Localization.Get("kOK"), null, null, null);
                state = State.NotSignedIn;
            }
        }
    }

    private State state
    {
        get { return _state; }
        set 
        { 
            // Assigning the current state does nothing, so the visuals refresh only on a change.
            if (_state != value)
            {
                switch (value)
                {
                    case State.Available:
                        
                        if (mIcon != null)
                        {
                            mIcon.spriteName = availableString;
                            mIcon.color = availableColour;
                            headerLabel.color = availableHeaderColour;
                            mIcon.fillAmount = 1;
                            mIcon.transform.localEulerAngles = Vector3.zero;
                            mInfo.text = Localization.Get("kAvailable");
                        }
                        
                        break;
                    case State.NotAvailable:

                        if (mIcon != null)
                        {
                            mIcon.spriteName = notAvailableString;
                            mIcon.color = notAvailableColour;
                            headerLabel.color = notAvailableHeaderColour;
                            mIcon.fillAmount = 1;
                            mIcon.transform.localEulerAngles = Vector3.zero;
                            mInfo.text = Localization.Get("kNotAvailable");
                        }
                        
                        break;
                    case State.Loading:
                        // Loading and NotSignedIn use mIcon, headerLabel and mInfo without null
                        // checks, so Init must have run first. Only Loading leaves the icon's
                        // angle for Update to drive.
                        mIcon.spriteName = loadingString;
                        mIcon.color = notAvailableColour;
                        headerLabel.color = notAvailableHeaderColour;
                        mIcon.fillAmount = 0.9f;
                        timer = 0;
                        mInfo.text = Localization.Get("kLoading");
                        break;
                    case State.NotSignedIn:
                        mIcon.spriteName = notSignedInString;
                        mIcon.color = notAvailableColour;
                        headerLabel.color = notAvailableHeaderColour;
                        mIcon.fillAmount = 1;
                        mIcon.transform.localEulerAngles = Vector3.zero;
                        mInfo.text = Localization.Get("kNotSignedIn");
                        // Only this state replaces the title, which otherwise shows the reward
                        // count.
                        mTitle.text = Localization.Get("kFree");
                        break;
                    default:
                        break;
                }
                _state = value;
            }
        }
    }

    void GemInfoReceived(SerialisedData obj)
    {
        // DefaultReward is read outside the try. A per-day entry keyed by the en-GB short date
        // overrides it; if that lookup throws, the exception is swallowed and the default stays.
        todaysReward = obj.GetInt("DefaultReward");
        string date = TodaysDate();

        try
        {
            todaysReward = obj.GetInt(date);
        }
        catch (Exception)
        {
            
        }

        mTitle.text = todaysReward.ToString();

        if (DRANEVIK.Dranevik.Instance.GetProfile().GiftAvailable(null))
        {
            state = State.Available;
        }
        else
        {
            state = State.NotAvailable;
        }
    }

    /// <summary>
    /// Switches the thread culture to en-GB so the key has the same day-first form on every device,
    /// then restores it. UtcNow makes the day change at UTC midnight.
    /// </summary>
    public static string TodaysDate()
    {
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB", false);
        System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;

        string result = System.DateTime.UtcNow.ToShortDateString();

        System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
        return result;
    }

    /// <summary>
    /// Parses with the same en-GB culture, so a string from TodaysDate reads day-first and comes
    /// back as that day at midnight.
    /// </summary>
    public static DateTime ThisDate(string dateString)
    {
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB", false);
        System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = culture;

        DateTime result = DateTime.Parse(dateString);

        System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
        return result;
    }
}
