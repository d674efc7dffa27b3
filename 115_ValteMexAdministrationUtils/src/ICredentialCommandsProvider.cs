/*
 * Abstracts producing a string-to-string dictionary from options.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Utils
{
    public interface ICredentialCommandsProvider
    {
        Dictionary<string, string> GetFromOptions();
    }
}
