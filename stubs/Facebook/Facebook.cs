// Stand-in for the Facebook Unity SDK 6.x (sign-in/social service, not rebuilt): its delegates and the HTTP method enum.
namespace Facebook
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET
	}
}
