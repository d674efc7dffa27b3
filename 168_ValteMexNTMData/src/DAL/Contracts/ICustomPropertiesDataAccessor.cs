/*
 * Data-access contract for custom properties. Definitions come back keyed by integer id, each with
 * a name and a CustomPropertyType. Values can be read for all nodes or for one node, and removed
 * by property name, by net object, or all at once.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Data.Models;

namespace ValteMex.NTM.Data.DAL.Contracts
{
    public interface ICustomPropertiesDataAccessor
    {
        Dictionary<int, Tuple<string, CustomPropertyType>> GetAllCustomPropertyDefinitions();

        int StoreDefinition(int? definitionId, string definitionName, CustomPropertyType type);

        void StoreCustomProperty(CustomProperty property);

        List<CustomProperty> GetCustomProperties();

        List<CustomProperty> GetCustomProperties(int nodeID);

        void RemoveCustomProperties(string customPropertyName);
        void RemoveCustomProperties();
        void RemovePropertyValuesForNetObject(int netObjectId);
        void SetDefaultValuesForNode(int nodeId);
    }
}
