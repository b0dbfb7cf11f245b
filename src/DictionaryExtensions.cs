using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensions
{
	/// <summary>
	/// Each value as its text; a null value stays null.
	/// </summary>
	public static Dictionary<string, string> ConvertStringObjectDictToStringString(this Dictionary<string, object> dict)
	{
		var rtn = new Dictionary<string, string>();
		foreach (var kvp in dict) {
			rtn[kvp.Key] = kvp.Value == null ? null : kvp.Value.ToString();
		}
		return rtn;
	}

	/// <summary>
	/// "key: value" entries joined by the separator.
	/// </summary>
	public static string PrintList<K, V>(this IDictionary<K, V> dict, string separator)
	{
		return string.Join(separator, dict.Select(kvp => kvp.Key + ": " + kvp.Value));
	}
}
