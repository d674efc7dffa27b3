/*
 * Defines a contract through which an object exposes the string keys of its sensitive properties.
 */
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Models.Actions.Contracts
{
    public interface IApprovable
    {
        IEnumerable<string> SensitivePropertyKeys { get; }
    }
}
