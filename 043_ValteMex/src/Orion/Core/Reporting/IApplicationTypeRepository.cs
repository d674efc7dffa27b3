/*
 * Contract for a store of application type definitions, with lookup by string, enumeration,
 * validation and registration. ApplicationTypeRepositoryLoader fills it through Register.
 */
using System.Collections.Generic;
using ValteMex.Reporting.Models.Data;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IApplicationTypeRepository
    {
        bool TryGetDefinition(string applicationType, out ApplicationType item);

        IEnumApplicationType GetEnumAppType(string applicationType);

        IEnumerable<ApplicationType> Items { get; }

        void Register(ApplicationType item);

        bool IsValid(ApplicationType item);
    }
}
