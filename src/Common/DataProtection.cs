/*
 * Turns strings reversibly into Base64 text: the UTF-8 bytes are XORed with a repeating key, and
 * Decode and Decrypt undo this by applying the same XOR again.
 */
using System;
using System.Text;
using UnityEngine;

namespace Common
{
	public class DataProtection
	{
		/// <summary>
		/// A new random 16-byte key each run, so Encode output decodes only within the same run.
		/// </summary>
		public static byte[] Key = Guid.NewGuid ().ToByteArray ();

		public static string Encode (string value)
		{
			return Convert.ToBase64String (Encode (System.Text.Encoding.UTF8.GetBytes (value), Key));
		}

		public static string Decode (string value)
		{
			return System.Text.Encoding.UTF8.GetString (Encode (Convert.FromBase64String (value), Key));
		}

		public static string Encrypt(string value, string key)
		{
			return Convert.ToBase64String (Encode (System.Text.Encoding.UTF8.GetBytes (value), System.Text.Encoding.UTF8.GetBytes(key)));
		}

		public static string Decrypt(string value, string key)
		{
			return System.Text.Encoding.UTF8.GetString (Encode (Convert.FromBase64String (value), System.Text.Encoding.UTF8.GetBytes(key)));
		}

		/// <summary>
		/// XORs the array in place and wraps the key index: with a 16-byte key, byte 16 uses key[0]
		/// again.
		/// </summary>
		private static byte[] Encode (byte[] bytes, byte[] key)
		{
			for (int i = 0, j = 0; i < bytes.Length; i++) {
				bytes [i] ^= key [j];
				if (++j == key.Length) {
					j = 0;
				}

			}
			return bytes;
		}

	}
}
