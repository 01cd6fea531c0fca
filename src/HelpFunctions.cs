using System;
using System.Security.Cryptography;
using System.Text;

public static class HelpFunctions
{
	/// <summary>
	/// Lowercase hex MD5 of the UTF-8 bytes, e.g. "" gives "d41d8cd98f00b204e9800998ecf8427e".
	/// </summary>
	public static string HashMD5(string _s)
	{
		using (MD5 _md5 = MD5.Create())
		{
			return BitConverter.ToString(_md5.ComputeHash(Encoding.UTF8.GetBytes(_s))).Replace("-", "").ToLower();
		}
	}
}
