/*
 * Gives each provider an empty Values dictionary with case-insensitive keys, which subclasses may
 * replace.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Administration.Common.Options
{
    public abstract class OptionsProviderBase : IOptionsProvider
    {
        public IDictionary<string, string> Values { get; protected set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
    }
}
