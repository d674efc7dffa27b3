using System.Linq;
using System.Text;

namespace ValteMex.Net.SNMP
{
    /// <summary>
    /// ISNMPEncodingSettings describes the text encoding used for octet strings.
    /// </summary>
    public interface ISNMPEncodingSettings
    {
        /// <summary>
        /// Contains an flag indicating if the encoding settings have been changed from their default implementation
        /// </summary>
        bool IsEncodingSet { get; }

        /// <summary>
        /// Changes the encoding used for octet strings.
        /// </summary>
        /// <param name="encoding">the encoding to use.</param>
        void ChangeEncoding(System.Text.Encoding encoding);

        /// <summary>
        /// The encoding used for SNMP octet strings.
        /// </summary>
        Encoding OctetStringEncoding { get; }
    }
}
