/*
 * Reads and writes JSON text on System.Text.Json. JSONEncode serialises the value; JSONDecode
 * returns a Hashtable of a JSON object's string values, and null for text that is not such an object.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

public static class NoJSON
{
	public static string JSONEncode(object inValue)
	{
		return JsonSerializer.Serialize(inValue);
	}

	public static object JSONDecode(string inJSON)
	{
		try
		{
			Dictionary<string, string> values = JsonSerializer.Deserialize<Dictionary<string, string>>(inJSON);
			return values == null ? null : new Hashtable(values);
		}
		catch (JsonException)
		{
			return null;
		}
	}
}
