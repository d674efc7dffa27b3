/*
 * Declares the SRM detector, tagged "Storage"; behaviour comes from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("SRM", new string[] { "Storage"})]
    internal class SRMDetector : OrionBaseDetector
    {

    }
}
