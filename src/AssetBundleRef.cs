/*
 * Serializable table entry naming a bundle with its cache version, url and a crc value;
 * XmlSerializer fills it through the parameterless constructor.
 */
using System;


[System.Serializable]
public class AssetBundleRef
{
	public string bundleName = null;
	public int version = 0;
	public string url = null;
	public uint crcNum = 0;

	public AssetBundleRef(string strName, int intVersionIn, string strUrlIn, uint crcNum)
	{
		bundleName = strName;
		version = intVersionIn;
		url = strUrlIn;
		this.crcNum = crcNum;
	}

	public AssetBundleRef() {}
}
