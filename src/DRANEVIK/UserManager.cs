/*
 * Looks up user records stored in a Kii cloud bucket and keeps a list of users on a Unity
 * singleton component. The static methods query the bucket directly. The instance finders search
 * only the local list, which Start creates empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	public class UserManager : SingletonComponent<UserManager>
	{
		List<User> users;

		protected UserManager ()
		{

		}

		public static string BUCKET_DRANEVIK_USERS = "dranevik_users";

		public static KiiBucket GetBucket() {
			return Kii.Bucket(BUCKET_DRANEVIK_USERS);
		}

		public static User FindByUri(Uri uri) {
			User user = null;

			KiiQuery query = new KiiQuery(KiiClause.Equals(User.USER_FIELD_URI, uri.ToString()));

			KiiQueryResult<KiiObject> result = UserManager.GetBucket().Query(query);
			// More than one match is logged and returns null, the same as no match.
			if (result.Count == 0) {
				user = null;
			} else if (result.Count == 1) {
				user = new User(result[0]);
			} else {
				VLog.log("too many users found!!!");
			}
			return user; 
		}

		public static List<User> SearchByKeyword(string keyword) {
			KiiQuery query = null;
			// "*" makes an unfiltered query that returns every object in the bucket. Any other
			// keyword matches users whose name or email starts with it.
			if (string.Compare(keyword, "*") == 0) {
				query = new KiiQuery();
			} else {
				query = new KiiQuery(
					KiiClause.Or(
						KiiClause.StartsWith(User.USER_FIELD_NAME, keyword),
						KiiClause.StartsWith(User.USER_FIELD_EMAIL, keyword)));
			}
			List<User> users = new List<User>();
			KiiQueryResult<KiiObject> result = UserManager.GetBucket().Query(query);
			foreach(KiiObject obj in result) {
				users.Add(new User(obj));
			}
			return users;
		}

		// Use this for initialization
		void Start ()
		{
        users = new List<User>();
		}

		// Update is called once per frame
		void Update ()
		{
		
		}

    public User FindByUsername(string username)
	{
		// Returns null when no user matches. The list exists only after Start has run.
		return users.Find(user => user.GetUsername().Equals(username));
	}

    public User FindByEmail(string email)
	{
		return users.Find(user => user.GetEmail().Equals(email));
	}

	public User FindByUri(string uri)
	{
		return users.Find(user => user.GetUri().Equals(uri));
	}

	public bool RemoveUser()
	{
		return true;
	}


	}
}
