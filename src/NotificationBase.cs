using UnityEngine;
using DRANEVIK;

/// <summary>
/// Base of the notification cards (StandardNotifications, TutorialNotification): the card's data,
/// its picture and text, and the press and swipe-away handling. The card sits in a slot object
/// (its parent, with a UIPanel) and has a background UISprite, a BoxCollider and the children
/// "Pic" (UISprite) and "Label" (UILabel).
/// </summary>
public abstract class NotificationBase : MonoBehaviour
{
	/// <summary>
	/// The type codes held in dType; only the tour's "continue" card (13) is told apart.
	/// </summary>
	public enum NotificationType
	{
		Standard = 0,
		Tutorial = 13
	}

	public delegate void tutCustDel();

	public static event tutCustDel tutCustCB;

	// Raised when the guided tour ends, so that NotificationsData downloads the standard notices.
	public static event PrepNotifDel SwitchFormTutoiralToStandardNotificationsCB;

	protected string dName;
	protected string dDiscription;
	protected string dType;
	protected string dPic;
	protected string dURL;
	protected string dObjURI;
	protected NotificationsData.NotificationObject obj;

	protected UISprite thePic;
	protected UILabel notificationText;
	protected NotificationType noteType;
	protected GameObject thisScrollObject;

	// Set when the player swipes the card away, as opposed to a recycle after a button hit.
	protected bool recycledRealsed;
	// The button to grey out when the player comes back home mid-tour.
	protected string ResetURL;

	private UISprite mBack;
	private Vector3 mStartPos;
	private bool mPressed;
	private bool mReleased;
	private float mSwipe;

	// NotificationsData may fill a card before the card's Start (its cloud answers can come first),
	// so the parts are found as soon as the card is enabled too.
	protected void OnEnable()
	{
		SetUpBase();
	}

	protected void SetUpBase()
	{
		if (thisScrollObject != null)
		{
			return;
		}
		thisScrollObject = transform.parent.gameObject;
		thePic = transform.FindChild("Pic").GetComponent<UISprite>();
		notificationText = transform.FindChild("Label").GetComponent<UILabel>();
		mBack = GetComponent<UISprite>();
		mStartPos = transform.localPosition;
	}

	/// <summary>
	/// While pressed the card follows the finger sideways (scaled by swipeSensitivity) and fades by
	/// swipeReduceAlphaAmount per card width moved. Released once it has faded out (half a card
	/// width with the defaults), it is swiped away and recycled; otherwise it springs back.
	/// </summary>
	protected void BaseUpdate()
	{
		NotificationsData data = NotificationsData.Instance;
		float offset = mSwipe * data.swipeSensitivity;

		if (mPressed)
		{
			// Keeps the avatar from rotating under the finger (Interaction.OnDragged).
			data.buttonActive = true;
			transform.localPosition = new Vector3(mStartPos.x + offset, mStartPos.y, mStartPos.z);
			mBack.alpha = Mathf.Max(0f, data.standardAlpha - Fade());
		}
		else if (mReleased)
		{
			bool swipedAway = SwipedAway();
			mReleased = false;
			mSwipe = 0f;
			data.buttonActive = false;
			transform.localPosition = mStartPos;

			if (swipedAway)
			{
				mBack.alpha = 0f;
				recycledRealsed = true;
				Recycle();
			}
			else
			{
				mBack.alpha = data.standardAlpha;
			}
		}
	}

	private float Fade()
	{
		NotificationsData data = NotificationsData.Instance;
		return Mathf.Abs(mSwipe * data.swipeSensitivity) / mBack.width * data.swipeReduceAlphaAmount;
	}

	private bool SwipedAway()
	{
		return Fade() >= NotificationsData.Instance.standardAlpha;
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			mSwipe = 0f;
		}
		else if (mPressed)
		{
			mReleased = true;

			// A tap on the tour's "continue" card (type 13) takes the player back to where the
			// tour was left; on the daily gems (15) it opens the profile menu, where the gift is;
			// on a companion app's gems (100 + the app) it cashes them in.
			int type;
			int.TryParse(dType, out type);
			if (!SwipedAway())
			{
				if (noteType == NotificationType.Tutorial)
				{
					BackHomeTutorialCheck();
				}
				else if (type == 15)
				{
					Interaction.ButNotif(false);
				}
				else if (type >= 100)
				{
					GemRewardsHandler.Instance.CashInGems(type - 100);
				}
			}
		}
		mPressed = isPressed;
	}

	private void OnDrag(Vector2 delta)
	{
		if (mPressed)
		{
			mSwipe += delta.x;
		}
	}

	protected void BaseDestroy()
	{
		if (mPressed && NotificationsData.Instance != null)
		{
			NotificationsData.Instance.buttonActive = false;
		}
	}

	public NotificationType GetNotType()
	{
		return dType == "13" ? NotificationType.Tutorial : NotificationType.Standard;
	}

	// Shows or hides the card's parts and its touch area; the slot's panel is left as it is.
	protected void RecycleUIElements(bool show)
	{
		thePic.alpha = show ? 1f : 0f;
		notificationText.alpha = show ? 1f : 0f;
		mBack.alpha = show ? NotificationsData.Instance.standardAlpha : 0f;
		GetComponent<BoxCollider>().enabled = show;
	}

	// Puts the card back in its place in the slot and shows it.
	protected void UpdateUIPlacment()
	{
		transform.localPosition = mStartPos;
		RecycleUIElements(true);
	}

	/// <summary>
	/// Called on the tour card before the tour's first card of this start. When the tour ends,
	/// NotificationsData raises PrepNotificationsForStandardCB and the standard notices take over.
	/// </summary>
	public void PrepNotificationsForTutorial(int stage)
	{
		NotificationsData.Instance.PrepNotificationsForStandardCB -= PrepNotificationsForStandard;
		NotificationsData.Instance.PrepNotificationsForStandardCB += PrepNotificationsForStandard;
	}

	private void PrepNotificationsForStandard()
	{
		NotificationsData.Instance.PrepNotificationsForStandardCB -= PrepNotificationsForStandard;

		// The tour card goes, and with it (its OnDestroy) the tour's button hooks.
		Destroy(gameObject);

		if (SwitchFormTutoiralToStandardNotificationsCB != null)
		{
			SwitchFormTutoiralToStandardNotificationsCB();
		}
	}

	public abstract void Recycle();

	public abstract void BackHomeTutorialCheck();

	// Only the tour has stages.
	public virtual void CheckTutorialStageBeforeGettingNextOne(int stage, bool specialReturnToHomeNotifcication)
	{
	}

	public virtual void GreyOutButton(string buttonName)
	{
	}
}
