/*
 * Converts a machine id between a bracketed grouped text form and the fields of
 * UmidCalculatorBase. Parse decodes the text through UmidBitSlicer into 34 bytes and unpacks them.
 * UmidBitTwister splits each 4-byte block that mixes one hardware serial byte with random bytes.
 * ToString packs the same layout in reverse, and only 16 random bytes and a 16-bit template id fit
 * in it. The explicit conversion from the Base64 calculator trims random bytes to that size.
 */
using System;
using System.Linq;

namespace ValteMex.Licensing.Framework.OfflineActivation
{
  internal class UmidCalculatorGrouped : UmidCalculatorBase
  {
    public const int ShortenedUmidRandomBytesLength = 16;
    public const int HardwareSerialLength = 4;

    /// <summary>
    /// Succeeds when decoding reports no error group; the error position is not consulted here.
    /// </summary>
    public override bool TryParse(string umid)
    {
      int? errorPositionIndex;
      int? errorGroupIndex;
      Parse(umid,out errorGroupIndex,out errorPositionIndex);
      return !errorGroupIndex.HasValue;
    }

    /// <summary>
    /// On failure errorGroupIndex has a value and the fields may be only partly filled, since
    /// RandomBytes and HardwareSerial are already replaced by zeroed arrays.
    /// </summary>
    public void Parse(string umid, out int? errorGroupIndex, out int? errorPositionIndex)
    {
      // Because both outs start at 0, a caught exception leaves them holding a value, which
      // callers read as an error, unless the decoder assigned them before throwing.
      errorGroupIndex = 0;
      errorPositionIndex = 0;

      string mId = UmidToolkit.TrimAndRemoveBrackets(umid);

      RandomBytes = new byte[ShortenedUmidRandomBytesLength];
      HardwareSerial = new byte[HardwareSerialLength];

      byte[] decoded;
      try
      {
        // Deslice Umid to bytes
        decoded = UmidBitSlicer.DecodeString(mId, out errorGroupIndex, out errorPositionIndex);
      }
      catch
      {
        // some unexpected exception happened
        return;
      }

      if (errorGroupIndex.HasValue)
      {
        // some problem occured during decoding
        return;
      }

      // Untwist RandomBytes from input array to bytes
      Version = decoded[0];
      // Bytes 1-5 are the first five random bytes, stored untwisted.
      Array.Copy(decoded, 1, RandomBytes, 0, 5);

      byte byte4;
      byte byte3;
      byte byte2;
      byte byte1;
      // Each of blocks 6-9, 10-13 and 14-17 yields one hardware serial byte and three random
      // bytes; the out order mirrors the argument order that ToString passes to Twist4Bytes.
      UmidBitTwister.Untwist4Bytes(new[] { decoded[6], decoded[7], decoded[8], decoded[9] }, out byte4, out byte3, out byte2, out byte1);

      HardwareSerial[0] = byte4;
      RandomBytes[5] = byte1;
      RandomBytes[6] = byte2;
      RandomBytes[7] = byte3;

      UmidBitTwister.Untwist4Bytes(new[] { decoded[10], decoded[11], decoded[12], decoded[13] }, out byte4, out byte3, out byte2, out byte1);
      HardwareSerial[1] = byte4;
      RandomBytes[8] = byte1;
      RandomBytes[9] = byte2;
      RandomBytes[10] = byte3;

      UmidBitTwister.Untwist4Bytes(new[] { decoded[14], decoded[15], decoded[16], decoded[17] }, out byte4, out byte3, out byte2, out byte1);
      HardwareSerial[2] = byte4;
      RandomBytes[11] = byte1;
      RandomBytes[12] = byte2;
      RandomBytes[13] = byte3;

      byte version;
      // The last block carries hardware serial byte 3, random bytes 15 and 14 and a second copy of
      // the version; that copy goes to a local, and Version comes from decoded[0].
      UmidBitTwister.Untwist3BytesAppendOne(new[] { decoded[18], decoded[19], decoded[20], decoded[21] }, out byte4, out byte1, out byte2, out version);
      HardwareSerial[3] = byte4;
      RandomBytes[14] = byte2;
      RandomBytes[15] = byte1;

      // The template id, RTM day number and four version parts are each 16-bit little-endian; for
      // example, bytes 0x40, 0x9C give 40000, and the date is rebuilt at midnight of that day.
      TemplateId = (int)(decoded[22] | (decoded[23] << 8));

      // Rtm Datum x 2
      RtmDate = DateTime.FromOADate(decoded[24] | (decoded[25] << 8));

      // Product version
      var majorV = (ushort)(decoded[26] | (decoded[27] << 8));
      var minorV = (ushort)(decoded[28] | (decoded[29] << 8));
      var buildV = (ushort)(decoded[30] | (decoded[31] << 8));
      var revisionV = (ushort)(decoded[32] | (decoded[33] << 8));
      // Major comes first here, whereas the Base64 extension block starts with revision.
      ProductVersion = new Version(majorV, minorV, buildV, revisionV);
    }

    /// <summary>
    /// Needs at least 16 random bytes and 4 hardware serial bytes, or indexing throws. The 34 bytes
    /// are turned into text by UmidBitSlicer and then bracketed.
    /// </summary>
    public override string ToString()
    {
      // Create bbytes array
      var bbytes = new byte[34];

      bbytes[0] = Version;
      Array.Copy(RandomBytes, 0, bbytes, 1, 5);

      // Rozdel byte k ciselce na kousky po 6 bitech
      Array.Copy(UmidBitTwister.Twist4Bytes(
          HardwareSerial[0],
          RandomBytes[7],
          RandomBytes[6],
          RandomBytes[5]), 0, bbytes, 6, 4);

      // Rozdel byte k ciselce na kousky po 6 bitech
      Array.Copy(UmidBitTwister.Twist4Bytes(
          HardwareSerial[1],
          RandomBytes[10],
          RandomBytes[9],
          RandomBytes[8]), 0, bbytes, 10, 4);

      // Rozdel byte k ciselce na kousky po 6 bitech
      Array.Copy(UmidBitTwister.Twist4Bytes(
          HardwareSerial[2],
          RandomBytes[13],
          RandomBytes[12],
          RandomBytes[11]), 0, bbytes, 14, 4);

      // Rozdel byte k ciselce na kousky po 6 bitech
      Array.Copy(UmidBitTwister.Twist3BytesAppendOne(
          HardwareSerial[3],
          RandomBytes[15],
          RandomBytes[14],
          Version), 0, bbytes, 18, 4);

      // Template Id
      bbytes[22] = (byte)(TemplateId & 0xff);
      // Only the low 16 bits of TemplateId are written; for example, 0x12345 is stored as 0x45,
      // 0x23 and parses back as 0x2345.
      bbytes[23] = (byte)(TemplateId >> 8);

      // Rtm Datum x 2
      bbytes[24] = (byte)((ushort)RtmDate.ToOADate() & 0xff);
      // The fractional part of the day number is dropped, so a round trip loses the time of day.
      bbytes[25] = (byte)((ushort)RtmDate.ToOADate() >> 8);

      // Product version
      bbytes[26] = (byte)((ushort)ProductVersion.Major & 0xff);
      bbytes[27] = (byte)((ushort)ProductVersion.Major >> 8);

      bbytes[28] = (byte)((ushort)ProductVersion.Minor & 0xff);
      bbytes[29] = (byte)((ushort)ProductVersion.Minor >> 8);

      bbytes[30] = (byte)((ushort)ProductVersion.Build & 0xff);
      bbytes[31] = (byte)((ushort)ProductVersion.Build >> 8);

      bbytes[32] = (byte)((ushort)ProductVersion.Revision & 0xff);
      bbytes[33] = (byte)((ushort)ProductVersion.Revision >> 8);

      return '[' + UmidBitSlicer.EncodeByteArray(bbytes) + ']';
    }

    /// <summary>
    /// randomBytes is x's own array, not a copy, so Array.Clear also zeroes x's bytes from index 16
    /// on. The new object keeps the full-length array, but ToString reads only its first 16 bytes,
    /// so a 42-byte array from TryParse loses its last 26.
    /// </summary>
    public static explicit operator UmidCalculatorGrouped(UmidCalculatorB64 x)
    {
      var randomBytes = x.RandomBytes;
      var length = x.RandomBytes.Length;
      if (length > ShortenedUmidRandomBytesLength)
      {
        Array.Clear(randomBytes,ShortenedUmidRandomBytesLength,length-ShortenedUmidRandomBytesLength);
      }

      return new UmidCalculatorGrouped
             {
                 HardwareSerial = x.HardwareSerial,
                 ProductVersion = x.ProductVersion,
                 RandomBytes = randomBytes,
                 RtmDate = x.RtmDate,
                 TemplateId = x.TemplateId,
                 Version = x.Version
             };
    }

    public UmidCalculatorGrouped()
    {
        Format = UmidToolkit.UmidFormat.Grouped;
    }
  }
}
