namespace DRANEVIK
{
	/// <summary>
	/// Base of the records kept in a DatabaseTable; XML-serialisable, so it keeps a public
	/// parameterless constructor.
	/// </summary>
	public class DatabaseEntry
	{
	}
}
