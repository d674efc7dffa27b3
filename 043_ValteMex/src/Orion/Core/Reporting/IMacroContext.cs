/*
 * Contract for a named macro value plus a function that formats it as text.
 */
using System;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IMacroContext
    {
        string Name { get; }

        object Value { get; }

        Func<object, string> FormattingFunction { get; }
    }
}
