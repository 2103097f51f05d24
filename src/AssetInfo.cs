using System;
using System.Xml.Serialization;
using SIS;

/// <summary>
/// Class which is equivalent to DRANEVIK.Asset with publically accessible data structure
/// </summary>
[XmlRootAttribute("AssetInfo")]
public sealed class AssetInfo : DRANEVIK.DatabaseEntry {
	[XmlElementAttribute] 
	public string Name { get; set; }
	
	[XmlElementAttribute]
	public int Version { get; set; }
	
	[XmlElementAttribute] 
	public string AssetType { get; set; }
	
	[XmlElementAttribute]
	public string IconID { get; set; }

	public AssetStatus status;
	
	public SIS.IAPObject obj;
}
