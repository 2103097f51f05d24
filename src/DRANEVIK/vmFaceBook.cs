using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

namespace DRANEVIK
{
public class vmFaceBook  {

	public enum fbFriendState
	{
		NoFriends,
		GettingFriends,
		FriendsError,
		HaveFriends
	}
	private fbFriendState 				mFriendState;					// Friend state
	private List<object> 				mFriends;						// Friend List
	private fbDelegateCB				mGetFriendsCB;					// Callback for get friends completion
	private fbDelegateCB 				mLoginCB;						// Callback for login
	private fbDelegateCB				mPostFeedCB;					// Called after feed posted
	private fbImageDelegateCB			mGetImageCB;					// Called after image is retrieved
	private fbDelegateCB				mPostImageCB;					// Called after image is posted
	private string						mLastError;	
	private string photoURL;
	#region PUBLIC_METHODS
	// Constructor 
	public vmFaceBook() {
		mLastError = string.Empty;
		mFriendState = fbFriendState.NoFriends;
		mFriends = new List<object>();
		FB.Init(OnInitComplete, OnHideUnity);
	
		
	}
	// Properties
	public fbFriendState GetFriendState { 
		get { return mFriendState; }
	}				
	// Public Methods
	public int GetNumFriends() { return mFriends.Count; }
	public List<object> GetFriends() { return mFriends; }
	public string GetLastError() { return mLastError; }
	// Check if we are logged in
	public bool IsLoggedIn() {
		return FB.IsLoggedIn;
	}
	// Log into facebook
	public void Login(fbDelegateCB loginCB = null) {
		// When already logged in, the callback is invoked at once.
		if (!FB.IsLoggedIn) {

			mLoginCB = loginCB;
			FB.Login("email,publish_actions", LoginCallback);
		} else if (loginCB != null) {
			loginCB();
		}
	}
	// Called with results of login
	private void LoginCallback(FBResult result)
	{
		mLastError = result.Error;
		if (mLoginCB != null) {
			mLoginCB();
		}
	}
	// Logout
	public void Logout() {
		if (IsLoggedIn()) {
			FB.Logout();
		}
	}
	// Get the current users profile image
	public void GetProfileImage(fbImageDelegateCB imageCB = null) {
		if (IsLoggedIn()) {
			// Each answer takes its own request's callback, so a second request made before the
			// first answers does not take the first one's result.
			FB.API(GetPictureURL("me", 128, 128, null), Facebook.HttpMethod.GET, result => { mGetImageCB = imageCB; GetProfileImageCallback(result); });
		}
	}
	// Callback for profile image
	private void GetProfileImageCallback(FBResult result) {
		Texture texture = null;
		mLastError = result.Error;
		if (result.Error == null) {
			texture = result.Texture;
		}
		if (mGetImageCB != null) {
			mGetImageCB(texture);
		}
	}
	// Get friends profile image
	public void GetFriendProfileImage(string friendId, fbImageDelegateCB imageCB = null) {
		if (IsLoggedIn()) {
			FB.API(GetPictureURL(friendId, 128, 128, null), Facebook.HttpMethod.GET, result => { mGetImageCB = imageCB; GetProfileImageCallback(result); });
		}
	}
	// Get the list of friends for this user
	public void GetFriendList(fbDelegateCB friendCB = null) {
		if (IsLoggedIn()) {
			mGetFriendsCB = friendCB;
			mFriendState = fbFriendState.GettingFriends;
			// Requests at most 100 friends in a single call, and no later pages are fetched.
			string queryString = "/me?fields=id,first_name,friends.limit(100).fields(first_name,id)";
			FB.API(queryString, Facebook.HttpMethod.GET, FriendsCallback);
		}
	}
	// Called with friends query results
	private void FriendsCallback(FBResult result)
	{
		
		mLastError = result.Error;
		if (result.Error != null) {
			mFriendState = fbFriendState.FriendsError;
		} else {
			mFriendState = fbFriendState.HaveFriends;
			DeserializeJSONFriends(result.Text);
		}
		if (mGetFriendsCB != null) {
			mGetFriendsCB();
		}
	}
	// Get a random friend from the list
	public Dictionary<string, string> RandomFriend() {

		Dictionary<string, string> retDict = new Dictionary<string, string>();
		// With no friends (none yet, or none loaded) the dictionary comes back empty. The upper
		// bound is exclusive for ints, so every index stays inside the list.
		if (mFriends.Count == 0) {
			return retDict;
		}
		Dictionary<string,object>	item = (Dictionary<string, object>) mFriends[UnityEngine.Random.Range(0, mFriends.Count)];
		retDict["id"] = (string)item["id"];
		retDict["first_name"] = (string)item["first_name"];
		return retDict;
	}
	// Helpers
	// Deserialize Data json from facebook API - Friends
	public void DeserializeJSONFriends(string response)
	{
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		object test;
		if (responseObject.TryGetValue("friends", out test)) {
			mFriends = (List<object>) ((Dictionary<string, object>)test)["data"];
		} else {
			// No "friends" key: no friends use the app, so the list is emptied.
			mFriends = new List<object>();
		}
	}
	// Get Picture URL
	public string GetPictureURL(string facebookID, int? width=null, int? height=null, string type=null)
	{
		string url = string.Format("/{0}/picture", facebookID);
		string query = width != null ? "&width=" + width.ToString() : "";
		query += height != null ? "&height=" + height.ToString() : "";
		query += type != null ? "&type=" + type : "";
		if (query != "") 
			url = url + "?g" + query;
		return url;
	}
	public void PostImage(string message, byte[] imageData, fbDelegateCB imageCB = null)
	{
		
	}
	void PostImageCallback (FBResult result)
	{
		var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object objectId;

		// Posting runs as a chain: the upload id is used to fetch the photo's "source" URL, and
		// that URL is then put into a feed post.
		if (responseObject != null && responseObject.TryGetValue("id", out objectId)) {
			FB.API ("/"+objectId, Facebook.HttpMethod.GET ,PhotoIDCallBack);
		}
	}
	private void PhotoIDCallBack(FBResult result)
	{
		var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object objectPicURLID;
		if (responseObject != null && responseObject.TryGetValue("source", out objectPicURLID)) {
			string picURL = objectPicURLID.ToString();
			PostFeed("https://postcards.example/app","Dranevik App Postcard"," ","postcards.example",picURL);
		}
		// A failed call that returns no JSON parses to null, so the error is still recorded.
		mLastError = result.Error;
	}
	#endregion
	#region SHARING
	// Post Feed to wall
	public void PostFeed(string pfLink, string pfLinkName, string pfLinkCaption, string pfLinkDesc, string pfPicURL,  fbDelegateCB postFeedCB = null) {
		if (IsLoggedIn()) {
			mPostFeedCB = postFeedCB;
			FB.Feed(string.Empty, pfLink, pfLinkName, pfLinkCaption, pfLinkDesc, pfPicURL, string.Empty, string.Empty, string.Empty, string.Empty, null,PostFeedCB);
		}
	}
	// Callback for post feed
	private void PostFeedCB(FBResult result) {
		mLastError = result.Error;
		// The success flag is set for every post, before the callback runs, so a callback that
		// reads SucsessfulfbPost sees this post's result. A cancelled post has no body to read.
		var responseObject = Json.Deserialize(result.Text) as Dictionary<string, object>;
		object test;
		if (responseObject != null && responseObject.TryGetValue("id", out test)) {
			FBManager.SucsessfulfbPost = true;
		}
		else {
			FBManager.SucsessfulfbPost = false;
		}
		if (mPostFeedCB != null) {
			mPostFeedCB();
		}
	}
	#endregion
	// Facebook Init Complete
	private void OnInitComplete()
	{
		
	}
	// Facebook Unity Pause
	private void OnHideUnity(bool isGameShown)
	{
		
	}
}
}
