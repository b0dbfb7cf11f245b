using System.Text;

public static class StringExtensions
{
	/// <summary>
	/// UTF-8 bytes of the text.
	/// </summary>
	public static byte[] ToByteArray(this string text)
	{
		return Encoding.UTF8.GetBytes(text);
	}

	/// <summary>
	/// The text of UTF-8 bytes.
	/// </summary>
	public static string ByteArrayToString(this byte[] bytes)
	{
		return Encoding.UTF8.GetString(bytes);
	}
}
