/*
 * Converts a machine id between a bracketed Base64 text form and the fields held by
 * UmidCalculatorBase. TryParse checks the id and decodes the part before any colon into a 48-byte
 * layout: a version byte, 21 random bytes, a 4-byte hardware serial, 21 more random bytes and a
 * trailing version byte. It then hands the full id to ActivationCommon for the date, product
 * version and template id. ToString rebuilds that layout and appends a colon and a Base64 block
 * holding a CRC, the date, the template id and the version numbers. The explicit conversion from
 * the grouped form pads its random bytes so ToString can read 42 of them.
 */
using System;
using System.Text;

namespace ValteMex.Licensing.Framework.OfflineActivation
{
  internal class UmidCalculatorB64: UmidCalculatorBase
  {
    // The algorithm is hardcoded here. Any changes to the algorithm should result in new OfflineActivation assembly being created
    // and result in the change of the OfflineActivationResponseFile.Version constant.

    private const int PositionVersionByte1 = 0,
                      PositionRandomBytes1 = 1,
                      LengthRandomBytes1 = 21,
                      PositionHardwareSerial = 22,
                      LengthHardwareSerial = 4,
                      PositionRandomBytes2 = 26,
                      LengthRandomBytes2 = 21,
                      PositionVersionByte2 = 47,
                      FullUmidLength = 44;

    /// <summary>
    /// Reports failure by returning false rather than throwing: a failed validator check returns
    /// early, and any exception from slicing, decoding or copying is caught. Properties assigned
    /// before a failure keep their new values; for example, RandomBytes is already a fresh zeroed
    /// 42-byte array.
    /// </summary>
    public override bool TryParse(string machineId)
    {
      var mId = UmidToolkit.TrimAndRemoveBrackets(machineId);

      var result = ActivationValidator.CheckMachineInfo(mId);

      if (result != ActivationValidator.CheckResult.VALID)
        return false;

      try
      {
        // 42 = FullUmidLength - 2 holds both 21-byte random runs back to back, the first at index
        // 0 and the second at index 21.
        RandomBytes = new byte[FullUmidLength-2];
        HardwareSerial = new byte[LengthHardwareSerial];

        string umidPart64;
        var colonIndex = mId.IndexOf(':');

        // we need this because UMID can be in format 44chars only
        // or 44chars + ":" + more chars
        if (colonIndex > 0)
          umidPart64 = mId.Substring(0, colonIndex);
        else
          umidPart64 = mId;

        // Only the text before the first colon is decoded, and a colon at index 0 does not split,
        // so then the whole string is decoded. Too few decoded bytes make Array.Copy throw, which
        // the catch turns into false.
        var umidBytes = Convert.FromBase64String(umidPart64);

        // Rozdel UMID na zaklad nahodnych k cislume a Hardware serial
        Version = umidBytes[PositionVersionByte1];
        Array.Copy(umidBytes, PositionRandomBytes1, RandomBytes, 0, LengthRandomBytes1);
        Array.Copy(umidBytes, PositionHardwareSerial, HardwareSerial, 0, LengthHardwareSerial);
        Array.Copy(umidBytes, PositionRandomBytes2, RandomBytes, LengthRandomBytes1, LengthRandomBytes2);

        // These three read from the whole trimmed id, including any text after the colon, not from
        // the decoded bytes.
        RtmDate = ActivationCommon.GetRtmDate(mId);
        ProductVersion = ActivationCommon.GetProductVersion(mId);
        TemplateId = ActivationCommon.GetLicenseTemplateId(mId);
      }
      catch
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// The 48 bytes encode to 64 Base64 characters with no padding, since 48 divides by 3.
    /// RandomBytes needs at least 42 bytes and HardwareSerial at least 4, or Array.Copy throws.
    /// </summary>
    public override string ToString()
    {
      // result string
      var bbytes = new byte[48];

      // RandomBytes cast to bbytes
      bbytes[PositionVersionByte1] = Version;
      Array.Copy(RandomBytes, 0, bbytes, PositionRandomBytes1, LengthRandomBytes1);

      // HardwareSerial cast to bbytes
      Array.Copy(HardwareSerial, 0, bbytes, PositionHardwareSerial, LengthHardwareSerial);

      // RandomBytes cast to bbytes
      Array.Copy(RandomBytes, LengthRandomBytes1, bbytes, PositionRandomBytes2, LengthRandomBytes2);

      //lastbyte
      bbytes[PositionVersionByte2] = Version;
      string s = Convert.ToBase64String(bbytes);

      // 18 bytes encode to 24 Base64 characters. The CRC covers the ASCII text of the first block,
      // so changing any byte there changes bytes 0-3 here.
      var extendBbytes = new byte[18];

      // crc
      Array.Copy(new Crc32().ComputeHash(Encoding.ASCII.GetBytes(s)), 0, extendBbytes, 0, 4);

      // RTMDate
      extendBbytes[4] = (byte)((ushort)RtmDate.ToOADate() & 0xff);
      // The date is stored as whole OLE Automation days cut to 16 bits, low byte first; for
      // example, 40000.75 becomes 40000 = 0x9C40, written as 0x40 then 0x9C.
      extendBbytes[5] = (byte)((ushort)RtmDate.ToOADate() >> 8);

      // TemplateId
      extendBbytes[6] = (byte)(TemplateId & 0xff);
      // All 32 bits of TemplateId are written, little-endian, in bytes 6-9.
      extendBbytes[7] = (byte)((TemplateId >> 8) & 0xff);
      extendBbytes[8] = (byte)((TemplateId >> 16) & 0xff);
      extendBbytes[9] = (byte)((TemplateId >> 24) & 0xff);

      // Product version
      extendBbytes[10] = (byte)((ushort)ProductVersion.Revision & 0xff);
      // Version parts go revision, build, minor, major, each 16-bit little-endian; an undefined
      // build or revision (-1) becomes 0xFFFF.
      extendBbytes[11] = (byte)((ushort)ProductVersion.Revision >> 8);

      extendBbytes[12] = (byte)((ushort)ProductVersion.Build & 0xff);
      extendBbytes[13] = (byte)((ushort)ProductVersion.Build >> 8);

      extendBbytes[14] = (byte)((ushort)ProductVersion.Minor & 0xff);
      extendBbytes[15] = (byte)((ushort)ProductVersion.Minor >> 8);

      extendBbytes[16] = (byte)((ushort)ProductVersion.Major & 0xff);
      extendBbytes[17] = (byte)((ushort)ProductVersion.Major >> 8);

      // The result has the shape '[' + 64 characters + ':' + 24 characters + ']'.
      return '[' + s + ':' + Convert.ToBase64String(extendBbytes) + ']';
    }

    public UmidCalculatorB64()
    {
      Format = UmidToolkit.UmidFormat.B64;
    }

    /// <summary>
    /// Copies the grouped random bytes into the start of a new 44-byte array and leaves the rest
    /// zero, so ToString can read 42 bytes. The other values are assigned as they are, so
    /// HardwareSerial is the same array instance as in x.
    /// </summary>
    public static explicit operator UmidCalculatorB64(UmidCalculatorGrouped x)
    {
      var randomBytes = new byte[FullUmidLength];
      Array.Copy(x.RandomBytes,randomBytes,x.RandomBytes.Length);
      return new UmidCalculatorB64
      {
        HardwareSerial = x.HardwareSerial,
        ProductVersion = x.ProductVersion,
        RandomBytes = randomBytes,
        RtmDate = x.RtmDate,
        TemplateId = x.TemplateId,
        Version = x.Version
      };
    }
  }
}
