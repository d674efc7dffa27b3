/*
 * Resolves an encoding from a name or code page string.
 */
namespace ValteMex.Orion.LogMgmt.Common.Encodings
{
    using System.Text;

    public interface IEncodingProvider
    {
        Encoding GetEncoding(string encoding);
    }
}
