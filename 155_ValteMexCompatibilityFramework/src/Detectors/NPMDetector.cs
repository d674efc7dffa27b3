/*
 * Declares the NPM detector; all behaviour is inherited from OrionBaseDetector.
 */
using ValteMex.Compatibility.Framework.Common;

namespace ValteMex.Compatibility.Framework.Detectors
{
    [Product("NPM", new string[] { })]
    class NPMDetector : OrionBaseDetector
    {
       
    }
}
