namespace DRANEVIK
{
	/// <summary>
	/// Event bus (the "Advanced C# Messenger" shape). Nothing in this app listens (the analytics
	/// side is not part of it), and in DONT_REQUIRE_LISTENER mode an unheard broadcast is fine.
	/// </summary>
	public static class Messenger<T>
	{
		public static void Broadcast(string eventType, T arg)
		{
		}
	}
}
