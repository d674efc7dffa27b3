/*
 * Declares the VNQM detector, tagged "VoIP"; behaviour comes from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("VNQM", new string[] { "VoIP" })]
    internal class VNQMDetector : OrionBaseDetector
    {

    }
}
