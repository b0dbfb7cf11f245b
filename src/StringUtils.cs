using System.Globalization;

public static class StringUtils
{
	public static string Format(string format, params object[] args)
	{
		return string.Format(format, args);
	}

	/// <summary>
	/// 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st, 22nd.
	/// </summary>
	public static string PostfixNumberWithNth(int number)
	{
		int lastTwo = System.Math.Abs(number) % 100;
		string postfix = "th";
		if (lastTwo < 11 || lastTwo > 13) {
			switch (lastTwo % 10) {
				case 1: postfix = "st"; break;
				case 2: postfix = "nd"; break;
				case 3: postfix = "rd"; break;
			}
		}
		return number + postfix;
	}

	/// <summary>
	/// Strings longer than maxLength keep their start and end around "...", maxLength characters
	/// in all.
	/// </summary>
	public static string TruncateMiddleOfStringWithEllipsis(string text, int maxLength)
	{
		const string ellipsis = "...";
		if (text == null || text.Length <= maxLength || maxLength <= ellipsis.Length)
			return text;

		int kept = maxLength - ellipsis.Length;
		int end = kept / 2;
		return text.Substring(0, kept - end) + ellipsis + text.Substring(text.Length - end);
	}

	/// <summary>
	/// 1234567 gives "1,234,567".
	/// </summary>
	public static string AddCommasToNumber(int number)
	{
		return number.ToString("#,0", CultureInfo.InvariantCulture);
	}
}
