using System;
using System.Security.Cryptography;
using System.Text;

namespace DRANEVIK
{
	/// <summary>
	/// Encrypts the offline data files (AES with a key derived from a constant, a new IV per file,
	/// base64 text) and holds the server code that is sent with server extension calls. The code
	/// comes from the DRANEVIK_SERVER_CODE setting and is empty when that is not set.
	/// </summary>
	public class DataSecurity
	{
		private static string KEY_PHRASE = "Dranevik offline data";

		private static DataSecurity mInstance;

		public static DataSecurity Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new DataSecurity();
				}
				return mInstance;
			}
		}

		public string ServerCode;

		private byte[] mKey;

		private DataSecurity()
		{
			ServerCode = Environment.GetEnvironmentVariable("DRANEVIK_SERVER_CODE") ?? string.Empty;
			mKey = SHA256.HashData(Encoding.UTF8.GetBytes(KEY_PHRASE));
		}

		public string Encrypt(string plain)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = mKey;
				aes.GenerateIV();
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plain), aes.IV);
				byte[] output = new byte[aes.IV.Length + cipher.Length];
				aes.IV.CopyTo(output, 0);
				cipher.CopyTo(output, aes.IV.Length);
				return Convert.ToBase64String(output);
			}
		}

		/// <summary>
		/// Throws CryptographicException or FormatException when the text was not written by Encrypt.
		/// </summary>
		public string Decrypt(string cipher)
		{
			byte[] input = Convert.FromBase64String(cipher);
			using (Aes aes = Aes.Create())
			{
				aes.Key = mKey;
				byte[] plain = aes.DecryptCbc(input.AsSpan(16), input.AsSpan(0, 16));
				return Encoding.UTF8.GetString(plain);
			}
		}
	}
}
