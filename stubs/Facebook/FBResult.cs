// Stand-in for the Facebook Unity SDK 6.x (sign-in/social service, not rebuilt): the answer handed to a FacebookDelegate.
using UnityEngine;

public class FBResult
{
	public FBResult(string text, Texture2D texture = null, string error = null)
	{
		Text = text;
		Texture = texture;
		Error = error;
	}

	public string Error { get; private set; }

	public string Text { get; private set; }

	public Texture2D Texture { get; private set; }
}
