using System;
using ValteMex.Licensing.Gen4.Interfaces;

namespace ValteMex.Licensing.Gen4.Umid
{
    /// <summary>
    /// Holds parsed UMID values <see cref="IUmidElements"/>.
    /// </summary>
    class UmidElements : IUmidElements
    {
        #region Properties

        /// <summary>
        /// Version of the umid object.
        /// </summary>
        public byte Version { get; set; }
        /// <summary>
        /// Random Bytes object.
        /// </summary>
        public byte[] RandomBytes { get; set; }
        /// <summary>
        /// Hardware Serial.
        /// </summary>
        public byte[] HardwareSerial { get; set; }
        /// <summary>
        /// Rtm date.
        /// </summary>
        public DateTime RtmDate { get; set; }
        /// <summary>
        /// ProductVersion.
        /// </summary>
        public Version ProductVersion { get; set; }
        /// <summary>
        /// Template identifier on which the machine identifier was generated.
        /// </summary>
        public Int32 TemplateId { get; set; }

        #endregion
    }
}
