/*
 * Signs fields by joining each key and value in key order, appending key, and returning the MD5
 * hash of the UTF-8 bytes as lowercase hex.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public static class Sign
{
	public static string MakeSign(SortedDictionary<string, object> fields, string key)
	{
		StringBuilder text = new StringBuilder();
		foreach (var field in fields)
		{
			text.Append(field.Key).Append(field.Value);
		}
		text.Append(key);

		StringBuilder sign = new StringBuilder();
		foreach (byte b in MD5.HashData(Encoding.UTF8.GetBytes(text.ToString())))
		{
			sign.Append(b.ToString("x2"));
		}
		return sign.ToString();
	}
}
