/*
 * Builds a DatabaseEntry from an XmlReader, which reading moves forward.
 */
using System.Xml;

namespace DRANEVIK
{
	
	public delegate DatabaseEntry DatabaseEntryFactoryDelegate(XmlReader reader);	
		
}
