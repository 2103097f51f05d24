namespace DRANEVIK
{
	/// <summary>
	/// Event names for Messenger, indexed by EVENT_ID.
	/// </summary>
	public static class EventData
	{
		public enum EVENT_ID
		{
			ANALYTICS_LOCATION_UPDATE
		}

		public static string[] EventHierarchy = { "AnalyticsLocationUpdate" };
	}
}
