/*
 * Contract that yields a dictionary from string values to display names.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IEnumApplicationType
    {
        Dictionary<string, string> GetValueDisplayName();
    }
}
