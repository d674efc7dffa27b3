/*
 * Contract that returns MajorEntity sequences from three separate calls, and a single MajorEntity
 * for a given string name.
 */
using System.Collections.Generic;
using ValteMex.Logging;
using ValteMex.Dravonix.Core.Reporting.DataSources.Entities;
using ValteMex.Dravonix.Core.Reporting.DataSources.Properties;

namespace ValteMex.Orion.Core.Reporting
{
    public interface IDataSourceMasterEntityProvider
    {
        IEnumerable<MajorEntity> GetEntitySourceItems();
        IEnumerable<MajorEntity> GetDynamicSourceItems();
        IEnumerable<MajorEntity> GetItems();
        MajorEntity GetItem(string name);
    }
}
