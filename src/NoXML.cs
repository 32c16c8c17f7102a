using UnityEngine;
using System.Xml;

/// <summary>
/// NoXML is a class to access XML stored file / text easier. Use these statics to abstract instantiating an XML document.
/// </summary>
public class NoXML
{
	public static XmlDocument GetXml (string inText)
	{
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		try
		{
			xmlDoc.LoadXml (inText);
		}
		catch
		{
			return null;
		}
		
		return xmlDoc;
	}
	
	public static string GetXmlNodeString (string inTagName, XmlDocument inXml)
	{
		if (IsTagInXML(inTagName, inXml))
		{
			return (inXml.GetElementsByTagName(inTagName)[0].InnerText);
		}
		else
		{
			return string.Empty;
		}
	}
	
	public static XmlNodeList GetXmlNodeList (string inTagName, XmlDocument inXml)
	{
		return (inXml.GetElementsByTagName(inTagName));
	}
	
	public static bool IsTagInXML (string inTagName, XmlDocument inXml)
	{
		if (inXml.GetElementsByTagName(inTagName)[0] == null)
		{
			return false;
		}
		else
		{
			return true;
		}
	}
}
