/*
 * Turns an XML string into an object of type T with XmlSerializer. Any failure, including a null
 * string or malformed XML, is logged through CommonFunction.DebugError and gives null.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

public static class DataUtility
{
	/// <summary>
	/// xml字串轉為物件, 失敗時為null
	/// </summary>
	public static T DeserializeObject<T>(string xml) where T : class
	{
		try
		{
			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using(StringReader reader = new StringReader(xml))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
		catch(System.Exception e)
		{
			CommonFunction.DebugError("DeserializeObject " + typeof(T) + " : " + e.Message);
			return null;
		}
	}
}
