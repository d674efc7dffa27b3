/*
 * Declares the IPAM detector; all behaviour is inherited from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("IPAM", new string[] {})]
    internal class IPAMDetector : OrionBaseDetector
    {

    }
}
