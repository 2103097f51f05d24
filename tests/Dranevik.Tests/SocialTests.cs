using System.Collections.Generic;
using DRANEVIK;
using SIS;
using UnityEngine;
using Xunit;

public class SocialTests
{
	public SocialTests()
	{
		TestApp.Reset();
	}

	// Log in, friends (none before they load), a random one of them, its picture, and a
	// feed post whose callback already sees the post's success, as does a post with no callback.
	[Fact]
	public void FriendsComeFromTheGraphAndAPostSucceeds()
	{
		FB.Friends["2"] = "Bob";
		FB.Friends["3"] = "Cid";
		vmFaceBook fb = new vmFaceBook();
		bool loggedIn = false;
		fb.Login(() => loggedIn = true);
		Assert.True(loggedIn && fb.IsLoggedIn());
		Assert.Empty(fb.RandomFriend());

		fb.GetFriendList();
		Assert.Equal(vmFaceBook.fbFriendState.HaveFriends, fb.GetFriendState);
		Assert.Equal(2, fb.GetNumFriends());
		Dictionary<string, string> friend = fb.RandomFriend();
		Assert.Equal(FB.Friends[friend["id"]], friend["first_name"]);

		Assert.Equal("/2/picture?g&width=128&height=128", fb.GetPictureURL("2", 128, 128));
		Texture picture = null;
		fb.GetFriendProfileImage(friend["id"], tex => picture = tex);
		Assert.NotNull(picture);

		FBManager.SucsessfulfbPost = false;
		bool postedSeen = false;
		fb.PostFeed("https://postcards.example/app", "Postcard", " ", "postcards.example", "pic.png", () => postedSeen = FBManager.SucsessfulfbPost);
		Assert.True(postedSeen);
		Assert.Single(FB.Posts);
		FBManager.SucsessfulfbPost = false;
		fb.PostFeed("https://postcards.example/app", "Postcard", " ", "postcards.example", "pic.png");
		Assert.True(FBManager.SucsessfulfbPost);
	}

	[Fact]
	public void AFailedFriendsCallSetsFriendsErrorAndKeepsTheText()
	{
		vmFaceBook fb = new vmFaceBook();
		fb.Login();
		FB.ApiError = "Service unavailable";

		fb.GetFriendList();
		Assert.Equal(vmFaceBook.fbFriendState.FriendsError, fb.GetFriendState);
		Assert.Equal("Service unavailable", fb.GetLastError());
	}

	// A reported purchase marks a non-consumable owned, leaves a consumable unmarked, and
	// credits nothing (crediting is off as written).
	[Fact]
	public void AReportedPurchaseMarksOnlyNonConsumablesOwned()
	{
		GameObject shopGO = new GameObject("Shop", typeof(ShopManager), typeof(IAPListener));
		ShopManager shop = shopGO.GetComponent<ShopManager>();
		IAPItem hat = new GameObject("Hat").AddComponent<IAPItem>();
		hat.type = IAPType.nonConsumable;
		shop.IAPItems["com.dranevik.hat"] = hat;
		IAPItem bux = new GameObject("Bux").AddComponent<IAPItem>();
		bux.type = IAPType.consumable;
		shop.IAPItems["com.dranevik.vbuxbundle1"] = bux;

		IAPManager.ReportPurchase("com.dranevik.hat");
		IAPManager.ReportPurchase("com.dranevik.vbuxbundle1");

		Assert.True(hat.owned);
		Assert.False(bux.owned);
		Assert.Empty(DBManager.Funds);
	}
}
