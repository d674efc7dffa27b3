/*
 * Declares the WPM detector, tagged "SEUM"; behaviour comes from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("WPM", new string[] { "SEUM" })]
    internal class WPMDetector : OrionBaseDetector
    {

    }
}
