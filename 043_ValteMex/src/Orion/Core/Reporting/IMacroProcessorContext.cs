using System.Collections.Generic;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IMacroProcessorContext
    {
        /// <summary>
        /// List of macros.
        /// </summary>
        IList<IMacroContext> Macros { get; }
    }
}
