using System;
using ValteMex.Licensing.Framework.Interfaces;
using ErrorCode = ValteMex.Licensing.Framework.ErrorCode;

namespace ValteMex.Licensing.Framework.OfflineActivation
{
    /// <summary>
    /// Base class for UMID calculators.
    /// </summary>
    internal abstract class UmidCalculatorBase : IUmidCalculator
    {
        #region Public Abstract Members
        
        /// <summary>
        /// Tries to parse a machine id.
        /// </summary>
        /// <param name="machineId">The machine id.</param>
        public abstract bool TryParse(string machineId);

        /// <summary>
        /// Gets or sets the format of this UMID.
        /// </summary>
        public UmidToolkit.UmidFormat Format { get; protected set; }
        #endregion

        /// <summary>
        /// The version is written as-is in front of the twisted bytes by Twist3BytesAppendOne.
        /// </summary>
        public byte Version { get; set; }


        /// <summary>
        /// Random bytes of this UMID.
        /// </summary>
        /// <value>The random bytes.</value>
        public byte[] RandomBytes { get; set; }

        
        /// <summary>
        /// Gets or sets the hardware serial.
        /// </summary>
        /// <value>The hardware serial.</value>
        public byte[] HardwareSerial { get; set; }

        /// <summary>
        /// Gets or sets the RTM date.
        /// </summary>
        /// <value>The RTM date.</value>
        public DateTime RtmDate { get; set; }

        /// <summary>
        /// Gets or sets the product version.
        /// </summary>
        /// <value>The product version.</value>
        public Version ProductVersion
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the template id.
        /// </summary>
        /// <value>The template id.</value>
        public int TemplateId { get; set; } = 0;
    }
}
