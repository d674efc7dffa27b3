/*
 * Raises the string, array, bytes-per-read and depth reader quotas to int.MaxValue, so inner
 * encoders built by GZipMessageEncodingElement never hit these limits.
 */
namespace ValteMex.Orion.Core.Common.Bindings
{
    using System.Xml;

    class ReaderQuotaHelper
    {
        public static void SetReaderQuotas(XmlDictionaryReaderQuotas readerQuotas)
        {
            readerQuotas.MaxStringContentLength = int.MaxValue;
            readerQuotas.MaxArrayLength = int.MaxValue;
            readerQuotas.MaxBytesPerRead = int.MaxValue;
            readerQuotas.MaxDepth = int.MaxValue;
        }
    }
}
