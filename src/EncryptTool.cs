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
			return Encoding.ASCII.GetBytes(_desKey.Substring(0, 8));
		}
	}

	private static byte[] EncryptIV
	{
		get
		{
			return Encoding.ASCII.GetBytes(_desKey.Substring(8, 8));
		}
	}

	public static string Encrypt(string PlainText)
	{
		DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
		try
		{
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateEncryptor(EncryptTool.EncryptKey, EncryptTool.EncryptIV), CryptoStreamMode.Write))
				{
					using (StreamWriter streamWriter = new StreamWriter(cryptoStream, Encoding.UTF8))
					{
						streamWriter.WriteLine(PlainText);
						streamWriter.Close();
					}
					cryptoStream.Close();
				}
				byte[] array = memoryStream.ToArray();
				memoryStream.Close();
				StringBuilder stringBuilder = new StringBuilder();
				byte[] array2 = array;
				foreach (byte b in array2)
				{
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
		byte[] array = new byte[CypherText.Length / 2];
		for (int i = 0; i < CypherText.Length / 2; i++)
		{
			int num = Convert.ToInt32(CypherText.Substring(i * 2, 2), 16);
			array[i] = (byte)num;
		}
		DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
		try
		{
			using (MemoryStream memoryStream = new MemoryStream(array))
			{
				string result;
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(EncryptTool.EncryptKey, EncryptTool.EncryptIV), CryptoStreamMode.Read))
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
		using (MD5 mD = MD5.Create())
		{
			byte[] array = mD.ComputeHash(Encoding.UTF8.GetBytes(input));
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < array.Length; i++)
			{
				stringBuilder.Append(array[i].ToString("x2"));
			}
			return stringBuilder.ToString().ToLower();
		}
	}
}
