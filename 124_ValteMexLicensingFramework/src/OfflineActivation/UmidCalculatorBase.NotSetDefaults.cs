/*
 * Holds the fields shared by the Base64 and grouped machine id calculators, plus the parse method
 * that derived calculators implement.
 */
using System;

namespace ValteMex.Licensing.Framework.OfflineActivation
{
  internal abstract class UmidCalculatorBase
  {
    /// <summary>
    /// An unparsed instance starts with empty arrays and the validator's not-set date, product
    /// version and template id, so no field is null; Version stays 0.
    /// </summary>
    public UmidCalculatorBase()
    {
      RandomBytes = new byte[0];
      HardwareSerial = new byte[0];
      RtmDate = BasicActivationValidator.NotSetDate;
      ProductVersion = BasicActivationValidator.NotSetProductVersion;
      TemplateId = BasicActivationValidator.NotSetTemplateId;
    }

    public abstract bool TryParse(string machineId);
    public byte[] RandomBytes { get; set; }
    public byte[] HardwareSerial { get; set; }
    public DateTime RtmDate { get; set; }
    public Version ProductVersion { get; set; }
    public uint TemplateId { get; set; }
    public byte Version { get; set; }

    /// <summary>
    /// Only derived classes can set this; the calculators shown set it in their constructors.
    /// </summary>
    public UmidToolkit.UmidFormat Format { get; protected set; }
  }
}
