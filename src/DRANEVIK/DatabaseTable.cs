using System.Collections.Generic;
using System.Xml.Serialization;

using DRANEVIK.Serialize;

namespace DRANEVIK
{
	/// <summary>
	/// A simple dictionary which stores DatabaseEntries, primarily to allow
	/// XML serialisation by recent Unity versions.
	/// </summary>
	class DatabaseTable : Dictionary<ID, DatabaseEntry> {}
}
