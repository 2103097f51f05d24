/*
 * Slides a sprite sideways by animDistance over animTime with a sine ease, showing its two buttons
 * only once fully open. On and Off start a move only from the opposite resting state, so calls
 * during an animation are ignored. Update advances the timer and offsets both anchors from values
 * captured in Start.
 */
using UnityEngine;

public class SlotScreenAnimator : MonoBehaviour
{
	enum State
	{
		On,
		Off,
		AnimOn,
		AnimOff
	}
	State state = State.Off;

	public int animDistance;
	public float animTime;

	public GameObject button1;
	public GameObject button2;

	float timer;

	int initialLeft;
	int initialRight;

	UISprite sprite;

	public void On()
	{
		if(state == State.Off)
		{
			state = State.AnimOn;
			timer = 0.0f;
		}
	}

	public void Off()
	{
		if(state == State.On)
		{
			state = State.AnimOff;
			timer = 0.0f;

			// Buttons vanish as closing starts and reappear only when opening ends.
			button1.SetActive(false);
			button2.SetActive(false);
		}
	}

	// Use this for initialization
	void Start ()
	{
		sprite = GetComponent<UISprite>();
		initialLeft = sprite.leftAnchor.absolute;
		initialRight = sprite.rightAnchor.absolute;
	}

	void Update()
	{
		if(state == State.AnimOn)
		{
			timer += Time.deltaTime;

			if(timer >= animTime)
			{
				state = State.On;

				button1.SetActive(true);
				button2.SetActive(true);
				// The final frame is snapped to the exact end offset, since the eased steps
				// truncate.
				sprite.leftAnchor.absolute = initialLeft - animDistance;
				sprite.rightAnchor.absolute = initialRight - animDistance;
			}
			else
			{
				// At a quarter of animTime with animDistance 100: Curve(0.25) = (sin(-π/4)+1)/2 ≈
				// 0.146, giving 14 after truncation.
				int current = (int)(Curve(timer / animTime) * animDistance);
				
				sprite.leftAnchor.absolute = initialLeft - current;
				sprite.rightAnchor.absolute = initialRight - current;
			}
		}
		else
		if(state == State.AnimOff)
		{
			timer += Time.deltaTime;
			
			if(timer >= animTime)
			{
				state = State.Off;
				
				sprite.leftAnchor.absolute = initialLeft - 0;
				sprite.rightAnchor.absolute = initialRight - 0;
			}
			else
			{
				// Feeding 1 minus progress retraces the opening curve backwards.
				int current = (int)(Curve(1.0f - (timer / animTime)) * animDistance);
				
				sprite.leftAnchor.absolute = initialLeft - current;
				sprite.rightAnchor.absolute = initialRight - current;
			}
		}
	}

	/// <summary>
	/// Eases in and out: 0 maps to 0, 0.5 to 0.5 and 1 to 1.
	/// </summary>
	float Curve(float t)
	{
		return ((Mathf.Sin((t - 0.5f) * Mathf.PI) + 1.0f) * 0.5f);
	}
}
