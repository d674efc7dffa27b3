using System;
using System.Globalization;
using System.Text;

namespace ValteMex.Net.SNMP
{
	/// <summary>
	/// BER length and sub-identifier coding, hex conversion and SNMPv3 key localization (RFC 3414
	/// A.2) used by the packet classes.
	/// </summary>
	internal static class SNMPUtility
	{
		/// <summary>Bytes a definite length field takes: 1 below 128, else 1 + the value bytes.</summary>
		public static int BytesToEncodeLen(int len)
		{
			if (len < 0x80)
				return 1;
			int count = 1;
			for (; len > 0; len >>= 8)
				count++;
			return count;
		}

		public static byte[] EncodeLen(int len)
		{
			return EncodeLen(len, true);
		}

		/// <summary>An indefinite length is the single byte 0x80.</summary>
		public static byte[] EncodeLen(int len, bool definite)
		{
			if (!definite)
				return new byte[] { 0x80 };
			byte[] result = new byte[BytesToEncodeLen(len)];
			if (result.Length == 1)
			{
				result[0] = (byte)len;
				return result;
			}
			result[0] = (byte)(0x80 | (result.Length - 1));
			for (int i = result.Length - 1; i > 0; i--, len >>= 8)
				result[i] = (byte)len;
			return result;
		}

		public static void AppendEncodedLen(ref ByteBuffer buffer, int len)
		{
			byte[] bytes = EncodeLen(len);
			buffer.AppendToBuffer(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Reads the length field at pos and moves pos past it; lenLen gets the bytes the field took.
		/// </summary>
		public static int DecodeLen(byte[] buffer, ref int pos, ref int lenLen)
		{
			int first = buffer[pos++];
			lenLen = 1;
			if ((first & 0x80) == 0)
				return first;
			int count = first & 0x7F;
			if (count > 4)
				throw new ArgumentException("BER length field of " + count + " bytes");
			int len = 0;
			for (int i = 0; i < count; i++)
				len = (len << 8) | buffer[pos++];
			lenLen += count;
			return len;
		}

		public static int LenFromBytes(ref ByteBuffer buffer)
		{
			int skip = 0;
			return DecodeLen(buffer.GetBuffer(), ref buffer.CurrentPos, ref skip);
		}

		public static int LenFromBytes(ref ByteBuffer buffer, ref int pos, ref int skip)
		{
			return DecodeLen(buffer.GetBuffer(), ref pos, ref skip);
		}

		/// <summary>Steps over a constructed type's tag and length, to its first element.</summary>
		public static void SkipSequence(ref ByteBuffer buffer)
		{
			buffer.CurrentPos++;
			LenFromBytes(ref buffer);
		}

		/// <summary>Steps over a whole TLV.</summary>
		public static void SkipTLV(ref ByteBuffer buffer)
		{
			buffer.CurrentPos++;
			int len = LenFromBytes(ref buffer);
			buffer.CurrentPos += len;
		}

		/// <summary>Appends one OID sub-identifier in base 128, high groups flagged with 0x80.</summary>
		public static void EncodeOIDSubToBytes(long value, ref ByteBuffer buffer)
		{
			int groups = 1;
			for (long rest = value >> 7; rest > 0; rest >>= 7)
				groups++;
			for (int i = groups - 1; i >= 0; i--)
			{
				byte b = (byte)((value >> (7 * i)) & 0x7F);
				buffer.AppendToBuffer(i > 0 ? (byte)(b | 0x80) : b);
			}
		}

		/// <summary>
		/// The request-id of an SNMPv1/v2c packet, or the msgID of an SNMPv3 packet (the manager
		/// sends its request ID as msgID); 0xFFFFFFFF when the packet cannot be read.
		/// </summary>
		public static uint GetRequestIDFromRawPacket(ByteBuffer packet)
		{
			try
			{
				var buffer = new ByteBuffer(packet);
				buffer.CurrentPos = 0;
				SkipSequence(ref buffer);
				var version = new TLV();
				version.SetContentsFromBuffer(ref buffer);
				if (version.NumberValue == 3)
					SkipSequence(ref buffer);
				else
				{
					SkipTLV(ref buffer);
					SkipSequence(ref buffer);
				}
				var id = new TLV();
				id.SetContentsFromBuffer(ref buffer);
				return (uint)id.NumberValue;
			}
			catch (Exception)
			{
				return uint.MaxValue;
			}
		}

		public static ByteBuffer HexStringToByteBuffer(string hex)
		{
			hex = hex ?? "";
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new ByteBuffer(bytes);
		}

		public static string ByteBufferToHexString(ByteBuffer buffer)
		{
			var sb = new StringBuilder(buffer.DataSize * 2);
			for (int i = 0; i < buffer.DataSize; i++)
				sb.Append(buffer.Buffer[i].ToString("X2", CultureInfo.InvariantCulture));
			return sb.ToString();
		}

		/// <summary>0 when the first len bytes are equal, else the difference of the first unequal pair.</summary>
		public static int CompareBuffers(byte[] a, byte[] b, int len)
		{
			for (int i = 0; i < len; i++)
			{
				if (a[i] != b[i])
					return a[i] - b[i];
			}
			return 0;
		}

		public static string OutputBuffer(ByteBuffer buffer)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < buffer.DataSize; i++)
				sb.Append(buffer.Buffer[i].ToString("x2", CultureInfo.InvariantCulture)).Append(i % 16 == 15 ? "\r\n" : " ");
			return sb.ToString();
		}

		/// <summary>
		/// The key localized to the engine: Hash(Ku + engineID + Ku), as hex; Ku is the password
		/// run through PasswordToKey, or, with isKey, the given hex key itself. Empty on failure.
		/// </summary>
		public static string PasswordToLocalizedKey(string password, SNMPAuth authType, string engineID, bool isKey)
		{
			ByteBuffer ku;
			if (isKey)
				ku = HexStringToByteBuffer(password);
			else if (!SNMPEncryption.PasswordToKey(out ku, new ByteBuffer(Encoding.UTF8.GetBytes(password)), authType))
				ku = null;
			if (ku == null || ku.DataSize == 0)
				return string.Empty;
			var data = new ByteBuffer(ku);
			data.AppendToBuffer(HexStringToByteBuffer(engineID));
			data.AppendToBuffer(ku);
			ByteBuffer localized;
			if (!SNMPEncryption.Hash(out localized, data, authType) || localized == null)
				return string.Empty;
			return ByteBufferToHexString(localized);
		}
	}
}
