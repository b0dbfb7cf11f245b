using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Named values kept as text, so that they save as a plain JSON object of strings.
/// </summary>
public class StringValueDictionary
{
	private Dictionary<string, string> values = new Dictionary<string, string>();

	public bool ContainsKey(string key)
	{
		return values.ContainsKey(key);
	}

	/// <summary>
	/// defaultValue when the key is missing or its text is not a whole number.
	/// </summary>
	public int GetIntParam(string key, int defaultValue)
	{
		string text;
		int result;
		if (values.TryGetValue(key, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			return result;
		return defaultValue;
	}

	public void SetIntValue(string key, int value)
	{
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public string GetStringParam(string key, string defaultValue)
	{
		string text;
		if (values.TryGetValue(key, out text))
			return text;
		return defaultValue;
	}

	public void SetStringValue(string key, string value)
	{
		values[key] = value;
	}

	/// <summary>
	/// A copy of the values.
	/// </summary>
	public Dictionary<string, string> Dictionary()
	{
		return new Dictionary<string, string>(values);
	}

	/// <summary>
	/// Replaces every value with those given.
	/// </summary>
	public void TakeDictionary(Dictionary<string, string> dictionary)
	{
		values = new Dictionary<string, string>(dictionary);
	}
}
