/*
 * Exposes options as a dictionary of string keys to string values.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options
{
    public interface IOptionsProvider
    {
        IDictionary<string, string> Values { get; }
    }
}
