/*
 * Declares the NCM detector; all behaviour is inherited from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("NCM", new string[] {})]
    internal class NCMDetector : OrionBaseDetector
    {

    }
}
