using System;

using ValteMex.Licensing.Gen4.Interfaces;


namespace ValteMex.Licensing.Gen4.Umid
{
    internal abstract class UmidCalculatorBase : IUmidCalculator
    {
        #region Properties

            /// <summary>
            /// Only subclasses set the format; callers can read it but not change it.
            /// </summary>
            public UmidToolkit.UmidFormat Format { get; protected set; }
            public byte Version { get; set; }
            public byte[] RandomBytes { get; set; }
            public byte[] HardwareSerial { get; set; }
            public DateTime RtmDate { get; set; }
            public Version ProductVersion { get; set; }
            public int TemplateId { get; set; }

        #endregion



        /// <summary>
        /// Subclasses fill the properties from the identifier and return false instead of throwing
        /// when it cannot be parsed.
        /// </summary>
        public abstract bool TryParse(string machineId);
        public abstract string AsUmidString();
    }
}
