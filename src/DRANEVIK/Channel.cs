using KiiCorp.Cloud.Storage;

namespace DRANEVIK
{
	/// <summary>
	/// A message channel: a group of users whose messages are objects in the group's bucket.
	/// </summary>
	public class Channel
	{
		public static string MESSAGES_BUCKET = "messages";

		private KiiGroup mGroup;

		public Channel(KiiGroup group)
		{
			mGroup = group;
		}

		public KiiBucket GetContainer()
		{
			return mGroup.Bucket(MESSAGES_BUCKET);
		}

		public KiiGroup GetChannelContainer()
		{
			return mGroup;
		}
	}
}
