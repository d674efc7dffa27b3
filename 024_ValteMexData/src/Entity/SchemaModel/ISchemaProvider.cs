using System;
using System.Collections.Generic;
using ValteMex.Data.Entity.SchemaModel.Implementation;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Interface that represents a schema provider. A schema provider provides the necessary information to pariciapte in building a
    /// unified schema - i.e. the CSDL.
    /// <remarks>Members of this interface are not thread safe, client is responsible for synchronization</remarks>
    /// </summary>
    public interface ISchemaProvider : IDisposable
    {
        /// <summary>
        /// Intializes the schema provider.
        /// </summary>
        /// <param name="schemafactory">An instance of <see cref="ISchemaFactory" /> that can be used to create schema elements.</param>
        /// <param name="settings">An instance of <see cref="ISchemaElementLookup{T}" /> (where T : <see cref="ISettingElement" />) containing the settings elements.</param>
        /// <param name="functions">An instance of <see cref="ISchemaElementLookup{T}" /> (where T : <see cref="IFunctionElement" />) containing the function elements.</param>
        void Initialize(ISchemaFactory schemafactory, ISchemaElementLookup<ISettingElement> settings, ISchemaElementLookup<IFunctionElement> functions);

        /// <summary>
        /// Gets a list of columns from an entityType. Used when the schema has no columns information. This could happen when the schema only contains an EntityType and no StroageType.
        /// </summary>
        /// <param name="entityName">Name of the entity from which to get the columns.</param>
        /// <returns>A IEnumerable containing columns4metadata for the entity.</returns>
        IEnumerable<IProperty> GetEntityColumns(string entityName);

        /// <summary>
        /// Event to notify a schema-Provider that the schema has changed. This allows for a provider to dynamically update it's schema (or invalidate it) in response.
        /// </summary>
        event EventHandler SchemaChanged;
    }
}
