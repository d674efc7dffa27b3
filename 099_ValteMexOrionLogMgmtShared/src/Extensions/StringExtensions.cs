/*
 * String helpers for Base64-wrapped raw Deflate compression of UTF-8 text and for title casing;
 * Compress and Decompress undo each other.
 */
using ValteMex.Orion.LogMgmt.Shared.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace ValteMex.Orion.LogMgmt.Shared.Extensions
{
	public static class StringExtensions
	{
		/// <summary>
		/// Input must be Base64 of raw Deflate data with no zlib or gzip header, as Compress
		/// produces; invalid Base64 throws FormatException.
		/// </summary>
		public static string Decompress(this string compressedText)
		{
			byte[] bytes = Convert.FromBase64String(compressedText);
			using (var decompressed = new DeflateStream(new MemoryStream(bytes), CompressionMode.Decompress))
			using(var memoryStream = new MemoryStream())
			{
				decompressed.CopyTo(memoryStream);
				return Encoding.UTF8.GetString(memoryStream.ToArray());
			}
		}

		public static string Compress(this string uncompressedText)
		{
			using (var uncompressed = new MemoryStream(Encoding.UTF8.GetBytes(uncompressedText)))
			{ 
				var memoryStream = new MemoryStream();
				// The Deflate stream must be disposed before ToArray so its last block is flushed;
				// leaveOpen keeps memoryStream usable after that.
				using (var compressed = new DeflateStream(memoryStream, CompressionLevel.Fastest, true))
				{ 
					uncompressed.CopyTo(compressed);
				}
				return Convert.ToBase64String(memoryStream.ToArray());
			}
		}

		public static string Capitalize(this string text, System.Globalization.CultureInfo culture = null)
		{
			if (culture == null)
			{
				culture = System.Globalization.CultureInfo.InvariantCulture;
			}

			// Lowering first matters because ToTitleCase leaves all-caps words alone: "HELLO
			// world" becomes "Hello World".
			return culture.TextInfo.ToTitleCase(text.ToLower(culture));
		}
	}
}
