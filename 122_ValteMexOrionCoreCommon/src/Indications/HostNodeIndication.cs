using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using ValteMex.Orion.Core.Common.Models;
using ValteMex.VIM.Common.Models;

namespace ValteMex.Orion.Core.Common.Indications
{
    /// <summary>
    /// Indication that occurs as a result of a Virtualization Node add, removal or modification.
    /// </summary>
    public class HostNodeIndication : IIndication
    {
        private List<VMHostNode> hostNodes;
        private IndicationType indicationType;

        /// <summary>
        /// The list is kept by reference, not copied, so changes made to it before the properties
        /// are read will show up in the serialized output.
        /// </summary>
        public HostNodeIndication( IndicationType indicationType, List<VMHostNode> hostNodes )
        {
            if( hostNodes == null )
            {
                throw new ArgumentNullException( "hostNodes" );
            }

            this.indicationType = indicationType;
            this.hostNodes = hostNodes;
        }

        /// <summary>
        /// Returns the indication type
        /// </summary>
        public string IndicationType
        {
            get
            {
                return IndicationHelper.GetIndicationType( indicationType );
            }
        }


        /// <summary>
        /// Returns the indication properties
        /// </summary>
        /// <returns>returns the indication properties</returns>
        public ValteMex.InformationService.Contract2.PropertyBag GetIndicationProperties()
        {
            return IndicationHelper.GetIndicationProperties();
        }

        /// <summary>
        /// Returns the source instance (primary) properties
        /// </summary>
        /// <returns>Returns the source instance (primary) properties</returns>
        public ValteMex.InformationService.Contract2.PropertyBag GetSourceInstanceProperties()
        {
            ValteMex.InformationService.Contract2.PropertyBag properties = new ValteMex.InformationService.Contract2.PropertyBag();

            // The host node list is written as DataContract XML, read back as text and then
            // Base64-encoded, so it travels as a single string property under "HostNodes".
            using (Stream stream = new MemoryStream())
            {
                DataContractSerializer dcs = new DataContractSerializer( typeof( List<VMHostNode> ) );
                dcs.WriteObject( stream, hostNodes );
                // The stream has to be rewound after writing, or the reader would start at the end
                // and get an empty string.
                stream.Position = 0;

                using (var reader = new StreamReader( stream ))
                {
                    // UTF-8 encoding keeps any character outside the 7-bit range, so
                    // non-ASCII names inside the XML survive the round trip.
                    properties.Add( "HostNodes", Convert.ToBase64String( Encoding.UTF8.GetBytes( reader.ReadToEnd() ) ) );
                }
            }

            return properties;
        }
    }
}
