// Stand-in for the Facebook Unity SDK 6.x (sign-in/social service, not rebuilt): the answer handed to a FacebookDelegate.
using UnityEngine;

public class FBResult
{
	private string mText;
	private string mError;
	private Texture2D mTexture;

	public FBResult(string text, string error = null, Texture2D texture = null)
	{
		mText = text;
		mError = error;
		mTexture = texture;
	}

	/// <summary>
	/// Null on success.
	/// </summary>
	public string Error
	{
		get { return mError; }
	}

	public string Text
	{
		get { return mText; }
	}

	public Texture2D Texture
	{
		get { return mTexture; }
	}
}
