/*
 * Keeps strings in Unity PlayerPrefs: the key is replaced by a Base64 SHA-256 hash, and the value
 * is AES-encrypted and then Base64-encoded. Each instance derives its AES key and IV from SECRET
 * in the constructor, so any instance can read what another one wrote. Set and delete both write
 * PlayerPrefs to disk at once.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace AL.Security
{
	// 암호화해서 저장하는 PlayerPrefs: 키는 해시로, 값은 AES 로 바꿔 둔다
	public class SecurityPlayerPrefs
	{
		private const string SECRET = "AL.Security.SecurityPlayerPrefs";

		private readonly byte[] m_Key;
		private readonly byte[] m_IV;

		public SecurityPlayerPrefs()
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(SECRET));
				// The 32-byte hash is split: bytes 0 to 15 become the AES key and bytes 16 to 31
				// the IV.
				m_Key = new byte[16];
				m_IV = new byte[16];
				Array.Copy(hash, 0, m_Key, 0, 16);
				Array.Copy(hash, 16, m_IV, 0, 16);
			}
		}

		public void SetString(string key, string value)
		{
			// A null value is stored as an empty string, so it reads back as "".
			PlayerPrefs.SetString(HashKey(key), Encrypt(value ?? string.Empty));
			PlayerPrefs.Save();
		}

		public string GetString(string key)
		{
			string hashKey = HashKey(key);
			if (!PlayerPrefs.HasKey(hashKey))
			{
				return string.Empty;
			}

			// A stored value that is not Base64, or does not decrypt with this key, makes Convert
			// or TransformFinalBlock throw.
			return Decrypt(PlayerPrefs.GetString(hashKey));
		}

		public void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(HashKey(key));
			PlayerPrefs.Save();
		}

		private string HashKey(string key)
		{
			using (SHA256 sha = SHA256.Create())
			{
				byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(SECRET + key));
				return Convert.ToBase64String(hash);
			}
		}

		private string Encrypt(string value)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = m_Key;
				aes.IV = m_IV;
				byte[] plain = Encoding.UTF8.GetBytes(value);
				byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
				return Convert.ToBase64String(cipher);
			}
		}

		private string Decrypt(string value)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = m_Key;
				aes.IV = m_IV;
				byte[] cipher = Convert.FromBase64String(value);
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length);
				return Encoding.UTF8.GetString(plain);
			}
		}
	}
}
