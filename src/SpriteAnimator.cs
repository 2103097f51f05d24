/*
 * Shows onSprite while pressed and offSprite on release, ignoring presses while the UI is busy.
 */
using UnityEngine;

using DRANEVIK;

public class SpriteAnimator : MonoBehaviour
{
	public string offSprite;
	public string onSprite;

	void OnPress(bool isPressed)
	{
		if (UIManager.Instance.Busy)
		{
			return;	
		}

		if(isPressed)
		{
			GetComponent<UISprite>().spriteName = onSprite;
		}
		else
		{
			GetComponent<UISprite>().spriteName = offSprite;
		}
	}
}
