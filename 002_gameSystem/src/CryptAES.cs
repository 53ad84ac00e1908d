using System;
using System.Security.Cryptography;
using System.Text;

namespace com.ralsalin.za_world_ex6
{
	// The AES of the save data: AES-256-CBC, the key the SHA-256 of aKey, a random IV before the
	// cipher text, all in Base64.
	public static class CryptAES
	{
		public static string getEncryptStringKey(string aSrc, string aKey)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(aKey ?? string.Empty));
				aes.GenerateIV();
				byte[] src = Encoding.UTF8.GetBytes(aSrc);
				byte[] dst = aes.EncryptCbc(src, aes.IV);
				byte[] ret = new byte[aes.IV.Length + dst.Length];
				Buffer.BlockCopy(aes.IV, 0, ret, 0, aes.IV.Length);
				Buffer.BlockCopy(dst, 0, ret, aes.IV.Length, dst.Length);
				return Convert.ToBase64String(ret);
			}
		}
	}
}
