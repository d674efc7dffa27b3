using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.InformationService.Linq
{
    /// <summary>
    /// Append  error
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class AppendError
    {
        /// <summary>
        /// Error type: General, PluginPluginError
        /// </summary>
        public string ErrorType { get; internal set; }

        /// <summary>
        /// Target context of an error e.g Service Id
        /// </summary>
        public string Context { get; internal set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string Message { get; internal set; }
    }
}
