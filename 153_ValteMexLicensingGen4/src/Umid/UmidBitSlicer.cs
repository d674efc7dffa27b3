using System;
using System.Text;
using ValteMex.Licensing.Gen4.Utils;

namespace ValteMex.Licensing.Gen4.Umid
{
    /// <summary>
    /// Grouped UMID text: every two bytes and their 4-bit CRC make a group of four base-32
    /// characters; groups are joined with '-'.
    /// </summary>
    static class UmidBitSlicer
    {
        const string Alphabet = "0123456789ABCDEFGHJKMNPQRSTVWXYZ";
        const int GroupLength = 4;
        const char GroupSeparator = '-';

        public static string EncodeByteArray(byte[] bytes)
        {
            if (bytes == null) throw new ArgumentNullException(nameof(bytes));
            if (bytes.Length % 2 != 0) throw new ArgumentException("An even number of bytes is required.", nameof(bytes));

            var sb = new StringBuilder();
            for (int i = 0; i < bytes.Length; i += 2)
            {
                if (i > 0)
                    sb.Append(GroupSeparator);
                int value = bytes[i] << 12 | bytes[i + 1] << 4 | Crc4.ComputeChecksum(bytes[i], bytes[i + 1]);
                for (int shift = 15; shift >= 0; shift -= 5)
                    sb.Append(Alphabet[(value >> shift) & 0x1f]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Both error indices are null on success; otherwise they give the group and the character in
        /// it that failed (a wrong length or checksum points at the group's first character).
        /// </summary>
        public static byte[] DecodeString(string text, out int? errorGroupIndex, out int? errorPositionIndex)
        {
            errorGroupIndex = null;
            errorPositionIndex = null;
            var groups = text.Trim().ToUpperInvariant().Split(GroupSeparator);
            var result = new byte[groups.Length * 2];
            for (int g = 0; g < groups.Length; g++)
            {
                var group = groups[g].Trim();
                if (group.Length != GroupLength)
                {
                    errorGroupIndex = g;
                    errorPositionIndex = 0;
                    return null;
                }
                int value = 0;
                for (int p = 0; p < GroupLength; p++)
                {
                    int digit = Alphabet.IndexOf(group[p]);
                    if (digit < 0)
                    {
                        errorGroupIndex = g;
                        errorPositionIndex = p;
                        return null;
                    }
                    value = value << 5 | digit;
                }
                var b0 = (byte)(value >> 12);
                var b1 = (byte)(value >> 4);
                if ((value >> 20) != 0 || (value & 0x0f) != Crc4.ComputeChecksum(b0, b1))
                {
                    errorGroupIndex = g;
                    errorPositionIndex = 0;
                    return null;
                }
                result[g * 2] = b0;
                result[g * 2 + 1] = b1;
            }
            return result;
        }
    }
}
