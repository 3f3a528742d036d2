/*
 * Returns the MD5 of the input's Encoding.Default bytes as 32 lowercase hex characters, or null
 * for null input.
 */
using System.Text;
using System.Security.Cryptography;


public class MD5Hash
{
	public static string GetHash(string input)
	{
		if (input == null)
			return null;

		var md5 = MD5.Create();
		byte[] bytes = md5.ComputeHash(Encoding.Default.GetBytes(input));
		var sb = new StringBuilder();

		for (int i = 0; i < bytes.Length; i++)
			sb.Append(bytes[i].ToString("x2"));

		return sb.ToString();
	}
}
