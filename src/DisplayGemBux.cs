using UnityEngine;

/// <summary>
/// The gems counter of the HUD. AnimateAddGems counts the label up; Show puts the profile's gems
/// in it, at the start and when the daily gift has added gems.
/// </summary>
public class DisplayGemBux : MonoBehaviour
{
	private static DisplayGemBux mInstance = null;
	public static DisplayGemBux Instance
	{
		get { return mInstance; }
	}

	public UILabel gemsLabel;

	private float mShown;
	private int mTarget;

	void Awake()
	{
		mInstance = this;
		GemGift.gemsUpdatedEvent += Show;
	}

	void Start()
	{
		Show();
	}

	void OnDestroy()
	{
		GemGift.gemsUpdatedEvent -= Show;
	}

	/// <summary>
	/// Counts up from the profile's gems, before the profile has been credited.
	/// </summary>
	public void AnimateAddGems(int amount)
	{
		mShown = DRANEVIK.Dranevik.Instance.GetProfile().GetProfileData().gems;
		mTarget = (int)mShown + amount;
	}

	public void Show()
	{
		mTarget = DRANEVIK.Dranevik.Instance.GetProfile().GetProfileData().gems;
		mShown = mTarget;
		gemsLabel.text = mTarget.ToString();
	}

	void Update()
	{
		if ((int)mShown < mTarget)
		{
			mShown = System.Math.Min(mShown + 100 * Time.deltaTime, mTarget);
			gemsLabel.text = ((int)mShown).ToString();
		}
	}
}
