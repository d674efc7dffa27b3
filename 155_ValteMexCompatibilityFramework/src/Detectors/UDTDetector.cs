/*
 * Declares the UDT detector; all behaviour is inherited from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("UDT", new string[] {})]
    internal class UDTDetector : OrionBaseDetector
    {

    }
}
