/*
 * Converts strings to uppercase hex DES ciphertext and back, and hashes strings to lowercase hex
 * MD5. The key and IV both come from one constant: its first eight ASCII characters are the key
 * and the next eight are the IV. Encrypt writes the text and a line terminator through a
 * CryptoStream into memory, then hex-encodes the bytes. Decrypt parses the hex pairs back into
 * bytes, decrypts them and reads one line, which drops that terminator again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptTool
{
	private const string _desKey = "KEY_HERE_IV_HERE";

	private static byte[] EncryptKey
	{
		get
		{
			// DES needs an 8-byte key; ASCII gives one byte per character, so eight characters
			// make exactly eight bytes.
			return Encoding.ASCII.GetBytes(_desKey.Substring(0, 8));
		}
	}

	private static byte[] EncryptIV
	{
		get
		{
			// Characters 8 to 15 form the IV, so the constant must hold at least 16 characters or
			// Substring throws.
			return Encoding.ASCII.GetBytes(_desKey.Substring(8, 8));
		}
	}

	public static string Encrypt(string PlainText)
	{
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateEncryptor(EncryptTool.EncryptKey, EncryptTool.EncryptIV), CryptoStreamMode.Write))
				{
					using (StreamWriter streamWriter = new StreamWriter(cryptoStream, Encoding.UTF8))
					{
						// Decrypt's ReadLine strips this terminator, so text without line breaks
						// round-trips unchanged; text containing a line break comes back cut at
						// the first one.
						streamWriter.WriteLine(PlainText);
						// Closing the writer flushes into the CryptoStream, and closing the
						// CryptoStream writes the final padded block; both must happen before
						// ToArray, or the last block is missing.
						streamWriter.Close();
					}
					cryptoStream.Close();
				}
				// MemoryStream.ToArray still returns the bytes after the stream has been closed by
				// the CryptoStream.
				byte[] cipherBytes = memoryStream.ToArray();
				memoryStream.Close();
				StringBuilder stringBuilder = new StringBuilder();
				foreach (byte b in cipherBytes)
				{
					// Each byte becomes two uppercase hex digits, for example 0x0A gives "0A", so
					// the output is twice the ciphertext length.
					stringBuilder.AppendFormat("{0:X2}", b);
				}
				return stringBuilder.ToString();
			}
		}
		catch (IOException ex)
		{
			throw ex;
		}
	}

	public static string Decrypt(string CypherText)
	{
		// Two hex characters make one byte: "0AFF" becomes {0x0A, 0xFF}; an odd trailing character
		// is ignored.
		byte[] cipherBytes = new byte[CypherText.Length / 2];
		for (int i = 0; i < CypherText.Length / 2; i++)
		{
			cipherBytes[i] = (byte)Convert.ToInt32(CypherText.Substring(i * 2, 2), 16);
		}
		DESCryptoServiceProvider des = new DESCryptoServiceProvider();
		try
		{
			using (MemoryStream memoryStream = new MemoryStream(cipherBytes))
			{
				string result;
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, des.CreateDecryptor(EncryptTool.EncryptKey, EncryptTool.EncryptIV), CryptoStreamMode.Read))
				{
					using (StreamReader streamReader = new StreamReader(cryptoStream, Encoding.UTF8))
					{
						result = streamReader.ReadLine();
						streamReader.Close();
					}
					cryptoStream.Close();
				}
				memoryStream.Close();
				return result;
			}
		}
		catch (IOException ex)
		{
			throw ex;
		}
	}

	public static string Md5Encrypt(string input)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				// MD5 yields 16 bytes, so the result is always 32 hex characters.
				stringBuilder.Append(hash[i].ToString("x2"));
			}
			return stringBuilder.ToString().ToLower();
		}
	}
}
