/*
 * Reads typed values from XML attributes, returning a default when the attribute is missing and
 * logging an error when its text cannot be parsed.
 */
using System.Globalization;
using System.Xml;
using UnityEngine;

public static class XmlParseExtensions
{
	public static bool TryParseBoolAttribute(this XmlAttribute attribute)
	{
		if(attribute == null)
			return false;
				
		var b = false;
		// A failed parse leaves b false, so unparsable text yields false after the log.
		if(bool.TryParse(attribute.Value, out b) == false)
			Debug.LogError($"Cannot parse bool attribute: {attribute.Name}");

		return b;
	}
	
	public static float TryParseFloatAttribute(this XmlAttribute attribute)
	{
		if(attribute == null)
			return 0f;
				
		var f = 0f;
		// The invariant culture is used, so the decimal separator is always a dot.
		if(float.TryParse(attribute.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out f))
			return f;
		
		Debug.LogError($"Cannot parse float attribute: {attribute.Name}");
		return 0f;
	}

	public static ushort TryParseUshortAttribute(this XmlAttribute attribute, ushort defaultValue = 0)
	{
		// The int is cast to ushort without a range check, so values outside 0–65535 wrap; 70000
		// becomes 4464.
		return (ushort) attribute.TryParseIntAttribute(defaultValue);
	}
	
	public static int TryParseIntAttribute(this XmlAttribute attribute, int defaultValue = 0)
	{
		if(attribute == null)
			return defaultValue;
				
		var v = 0;
		if(int.TryParse(attribute.Value, out v))
			return v;
		
		Debug.LogError($"Cannot parse int attribute: {attribute.Name}");
		return defaultValue;
	}
	
	public static T TryParseEnum<T>(this XmlAttribute attribute, T defaultValue) where T : struct, System.IConvertible
	{
		if(attribute == null)
			return defaultValue;

		var v = attribute.Value.TryParseEnum(defaultValue);
		
		// The warning fires whenever the result equals defaultValue, including when the text
		// really names that value.
		if(v.Equals(defaultValue))
			Debug.LogWarning($"Probably we couldn't parse the attribute: {attribute.Name}");
				
		return v;
	}
}
