/*
 * Declares the NTA detector; all behaviour is inherited from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("NTA", new string[] {})]
    internal class NTADetector : OrionBaseDetector
    {
        
    }
}
