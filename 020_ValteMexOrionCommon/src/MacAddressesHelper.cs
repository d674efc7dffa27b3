/*
 * Normalizes MAC address text by dropping separators, then accepting only exactly twelve hex
 * digits, returned in uppercase.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ValteMex.Orion.Common
{
	public static class MacAddressesHelper
	{
		private static readonly Regex FormatRegex = new Regex(@"^[0-9A-F]{12}$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
		private const int MacAddressCharCount = 12;

		public static string TryParse(string value)
		{
			if (string.IsNullOrEmpty(value))
				return null;

			string chars = RemoveInvalidCharacters(value);
			if (chars == null || chars.Length != MacAddressCharCount)
				return null;

			if (FormatRegex.IsMatch(chars))
			{
				var macAdress = MacStringToLong(chars);

				// X12 keeps leading zeros and prints uppercase, so "00:1a:2b:3c:4d:5e" becomes
				// "001A2B3C4D5E".
				return macAdress?.ToString("X12", CultureInfo.InvariantCulture);
			}

			return null;
		}
		
		/// <summary>
		/// Keeps any letter or digit, including non-hex letters that the regex later rejects.
		/// Returns null at a thirteenth kept character or below twelve.
		/// </summary>
		private static string RemoveInvalidCharacters(string value)
		{
			var chars = new char[MacAddressCharCount];
			int idx = 0;
			foreach (char ch in value)
				if (Char.IsLetterOrDigit(ch))
				{
					if (idx >= MacAddressCharCount)
						return null;

					chars[idx++] = ch;
				}

			if (idx != MacAddressCharCount)
				return null;

			return new string(chars);
		}

		private static long? MacStringToLong(string mac)
		{
			long result;
			if (Int64.TryParse(mac, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}
			return null;
		}
	}
}
