using System;

public static class DateUtils
{
	private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// Whole seconds from 1 January 1970 to date, which is taken as UTC.
	/// </summary>
	public static int SecondsSince1970(DateTime date)
	{
		return (int)(date - Epoch).TotalSeconds;
	}

	public static DateTime SecondsSince1970ToDate(int seconds)
	{
		return Epoch.AddSeconds(seconds);
	}
}
