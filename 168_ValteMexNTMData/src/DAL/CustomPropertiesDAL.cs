/*
 * Stores custom property definitions in CustomProperties and each node's value for them in
 * CustomPropertiesMap. Creating a definition, or changing its type, seeds every node listed in
 * DiscoveredNodes with that type's default value, so that most nodes have one value row per
 * definition. Storing a single value is an update, with an insert as the fallback. Every public
 * member calls InitValidator first, so Initialize from the base class must run before any of them.
 * The private helpers expect the CustomProperties columns to be ordered Id, Name, Type, because
 * they read those columns by position.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.Exceptions;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Storages;

#endregion

namespace ValteMex.NTM.Data.DAL
{
    public class CustomPropertiesDAL : DirectDatabaseAccessorBase, ICustomPropertiesDataAccessor
    {
        /// <summary>
        /// Finds a definition with the given name. StoreDefinition reads only the first Id it
        /// returns and uses 0 to mean that no row matched.
        /// </summary>
        private const string ExistanceCheckQuery = @"SELECT Id FROM CustomProperties WHERE Name = @name";

        /// <summary>
        /// Maps each definition Id to its name and type. Enum.Parse here is case-sensitive and
        /// throws on a type string it does not know, while the other readers in this class use a
        /// case-insensitive TryParse and skip such rows.
        /// </summary>
        public Dictionary<int, Tuple<string, CustomPropertyType>> GetAllCustomPropertyDefinitions()
        {
            InitValidator();
            return
                sqlHelper.ExecuteDataTable("SELECT * FROM CustomProperties").AsEnumerable()
                    .ToDictionary(row => Convert.ToInt32(row["Id"]),
                        row =>
                            new Tuple<string, CustomPropertyType>((string) row["Name"],
                                (CustomPropertyType) Enum.Parse(typeof(CustomPropertyType), (string) row["Type"])));
        }

        /// <summary>
        /// A null definitionId creates a definition and returns its new Id. Otherwise the row with
        /// that Id is renamed or retyped and the same Id is returned. The duplicate-name check runs
        /// only on the create path.
        /// </summary>
        public int StoreDefinition(int? definitionId, string definitionName, CustomPropertyType type)
        {
            InitValidator();
            if (definitionId == null)
            {
                var existance = sqlHelper.ExecuteReader(null, ExistanceCheckQuery,
                    reader =>
                    {
                        while (reader.Read())
                        {
                            return reader.GetInt32(0);
                        }
                        return 0;
                    }, provider.ProvideDbParameter("@name", DbType.String, definitionName));
                // When the name is not taken: insert, read back the Id, then seed defaults. When
                // the name already exists, control falls through to the exception below.
                if (existance == 0)
                {
                    // The Guid is written to Unique_Id and then used to find the row just
                    // inserted, which returns the Id the database assigned to it.
                    var guid = Guid.NewGuid();
                    sqlHelper.ExecuteNonQuery(null, @"INSERT INTO CustomProperties (Name, [Type],Unique_Id) VALUES (@name, @type,@Unique_Id)",
                        provider.ProvideDbParameter("@name", DbType.String, definitionName),
                        provider.ProvideDbParameter("@type", DbType.String, type.ToString()),
                        provider.ProvideDbParameter("@Unique_Id", DbType.Guid, guid));

                    var parameters = new List<DbParameter>
                    {
                        provider.ProvideDbParameter("@Unique_Id", DbType.Guid, guid)
                    };
                    var newDefinitionId = Convert.ToInt32(sqlHelper.ExecuteScalar("Select Id FROM CustomProperties Where Unique_Id=@Unique_Id", parameters.ToList()));
                    SetDefaultValues(newDefinitionId, type);
                    return newDefinitionId;
                }
                throw new CustomPropertyDefinitionException("Cannot create custom property definition with duplicate name");
            }
            // The type is read before the UPDATE overwrites it, so the check below can compare the
            // old type with the new one.
            CustomPropertyDefinition storedDefinition = GetPropertyDefinitionById(definitionId.Value);
            sqlHelper.ExecuteNonQuery(null,
                @"UPDATE CustomProperties SET Name = @name, [Type] = @type WHERE Id = @id",
                provider.ProvideDbParameter("@name", DbType.String, definitionName),
                provider.ProvideDbParameter("@type", DbType.String, type.ToString()),
                provider.ProvideDbParameter("@id", DbType.Int32, definitionId));
            // When the type changes, every value of the old type is deleted before defaults are
            // inserted. Without the delete, each node would end up with two rows for the
            // definition. Renaming alone keeps the values.
            if (storedDefinition.Type != type)
            {
                RemovePropertyValuesForDefinition(definitionId.Value);
                SetDefaultValues(definitionId.Value, type);
            }
            return definitionId.Value;
        }

        /// <summary>
        /// Upserts one node's value. The definition is looked up by the property's name, and its
        /// stored type must equal the property's type. For example, a Text definition with a Number
        /// property throws before anything is written.
        /// </summary>
        public void StoreCustomProperty(CustomProperty property)
        {
            InitValidator();
            CustomPropertyDefinition definition = GetDefinitionByName(property.Name);
            if (definition == null)
            {
                throw new ArgumentException("No property definition");
            }
            if (definition.Type != property.PropertyType)
            {
                throw new ArgumentException("Property type doesn't correspond to the stored one");
            }
            // An UPDATE that affects zero rows means this node has no row for the definition yet,
            // so one is inserted instead.
            if (sqlHelper.ExecuteNonQuery(null,
                @"UPDATE CustomPropertiesMap SET Value = @val WHERE NetObjectId = @nId AND CustomPropertyId = @pId",
                provider.ProvideDbParameter("@nId", DbType.Int32, property.NetObjectId),
                provider.ProvideDbParameter("@pId", DbType.Int32, definition.Id),
                provider.ProvideDbParameter("@val", DbType.String, property.Value)) == 0)
            {
                sqlHelper.ExecuteNonQuery(null,
                    @"INSERT INTO CustomPropertiesMap (NetObjectId, CustomPropertyId, Value) VALUES (@nId, @pId, @val)",
                    provider.ProvideDbParameter("@nId", DbType.Int32, property.NetObjectId),
                    provider.ProvideDbParameter("@pId", DbType.Int32, definition.Id),
                    provider.ProvideDbParameter("@val", DbType.String, property.Value));
            }
        }

        /// <summary>
        /// Returns every stored value across all nodes, joined to its definition for the name and
        /// type. Rows whose type string does not parse are left out of the result.
        /// </summary>
        public List<CustomProperty> GetCustomProperties()
        {
            InitValidator();
            return sqlHelper.ExecuteReader<List<CustomProperty>>(null, @"SELECT map.Id, map. NetObjectId, definitions.Name, definitions.Type, map.Value 
            FROM CustomPropertiesMap AS map JOIN CustomProperties AS definitions ON map.CustomPropertyId = definitions.Id", reader =>
            {
                var properties = new List<CustomProperty>();

                while (reader.Read())
                {
                    CustomPropertyType type;
                    if (Enum.TryParse(reader.GetString(3), true, out type))
                    {
                        properties.Add(new CustomProperty(type)
                        {
                            Id = reader.GetInt32(0),
                            NetObjectId = reader.GetInt32(1),
                            Name = reader.GetString(2),
                            Value = reader.GetString(4)
                        });
                    }
                }
                return properties;
            });
        }

        /// <summary>
        /// Same as the overload above, filtered to one node. NetObjectId is not selected, so it is
        /// taken from the nodeID argument.
        /// </summary>
        public List<CustomProperty> GetCustomProperties(int nodeID)
        {
            InitValidator();
            return sqlHelper.ExecuteReader(null,
                @"SELECT map.Id, definitions.Name, definitions.Type, map.Value 
            FROM CustomPropertiesMap AS map JOIN CustomProperties AS definitions ON map.CustomPropertyId = definitions.Id
            WHERE  map.NetObjectId = @nId", reader =>
            {
                var properties = new List<CustomProperty>();

                while (reader.Read())
                {
                    CustomPropertyType type;
                    if (Enum.TryParse(reader.GetString(2), true, out type))
                    {
                        properties.Add(new CustomProperty(type)
                        {
                            Id = reader.GetInt32(0),
                            NetObjectId = nodeID,
                            Name = reader.GetString(1),
                            Value = reader.GetString(3)
                        });
                    }
                }
                return properties;
            }, provider.ProvideDbParameter("@nId", DbType.Int32, nodeID));
        }

        /// <summary>
        /// Deletes the definition's values by Id first, then the definition by name.
        /// </summary>
        public void RemoveCustomProperties(string customPropertyName)
        {
            InitValidator();
            CustomPropertyDefinition propertyDefinition = GetDefinitionByName(customPropertyName);
            RemovePropertyValuesForDefinition(propertyDefinition.Id);
            sqlHelper.ExecuteNonQuery(null, "DELETE FROM CustomProperties WHERE Name = @name",
                provider.ProvideDbParameter("@name", DbType.String, customPropertyName));
        }


        /// <summary>
        /// Empties both tables, definitions first and then every value row.
        /// </summary>
        public void RemoveCustomProperties()
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery("DELETE FROM CustomProperties");
            sqlHelper.ExecuteNonQuery("DELETE FROM CustomPropertiesMap");
        }

        public void RemovePropertyValuesForNetObject(int netObjectId)
        {
            InitValidator();
            sqlHelper.ExecuteNonQuery(null, @"DELETE FROM CustomPropertiesMap WHERE NetObjectId = @nId",
                provider.ProvideDbParameter("@nId", DbType.Int32, netObjectId));
        }

        /// <summary>
        /// Resets a node: all of its values are deleted, then one default-valued row is added per
        /// definition. With three definitions, the node ends with exactly three rows.
        /// </summary>
        public void SetDefaultValuesForNode(int nodeId)
        {
            InitValidator();
            RemovePropertyValuesForNetObject(nodeId);
            foreach (var definition in GetAllCustomPropertyDefinitions())
            {
                sqlHelper.ExecuteNonQuery(null, @"INSERT INTO CustomPropertiesMap (NetObjectId, CustomPropertyId, Value) VALUES (@nId, @pId, @val)",
                    provider.ProvideDbParameter("@nId", DbType.Int32, nodeId),
                    provider.ProvideDbParameter("@pId", DbType.Int32, definition.Key),
                    provider.ProvideDbParameter("@val", DbType.String, CustomProperty.GetDefaultValueForType(definition.Value.Item2)));
            }
        }

        /// <summary>
        /// Returns the first matching row whose type parses, or null when none does. Reads Id and
        /// Type from column positions 0 and 2, and takes Name from the argument.
        /// </summary>
        private CustomPropertyDefinition GetDefinitionByName(string name)
        {
            return
                sqlHelper.ExecuteReader<CustomPropertyDefinition>(null, @"SELECT * FROM CustomProperties WHERE Name = @name", reader =>
                {
                    while (reader.Read())
                    {
                        CustomPropertyType type;
                        if (Enum.TryParse(reader.GetString(2), true, out type))
                        {
                            return new CustomPropertyDefinition
                            {
                                Id = reader.GetInt32(0),
                                Name = name,
                                Type = type
                            };
                        }
                    }
                    return null;
                }, provider.ProvideDbParameter("@name", DbType.String, name));
        }

        /// <summary>
        /// Adds one row holding the type's default value for each Id from GetNodesIds. The caller
        /// has to remove any existing rows for the definition first.
        /// </summary>
        private void SetDefaultValues(int propertyId, CustomPropertyType type)
        {
            foreach (int id in GetNodesIds())
            {
                sqlHelper.ExecuteNonQuery(null, @"INSERT INTO CustomPropertiesMap (NetObjectId, CustomPropertyId, Value) VALUES (@nId, @pId, @val)",
                    provider.ProvideDbParameter("@nId", DbType.Int32, id),
                    provider.ProvideDbParameter("@pId", DbType.Int32, propertyId),
                    provider.ProvideDbParameter("@val", DbType.String, CustomProperty.GetDefaultValueForType(type)));
            }
        }

        private void RemovePropertyValuesForDefinition(int definitionId)
        {
            sqlHelper.ExecuteNonQuery(null, @"DELETE FROM CustomPropertiesMap WHERE CustomPropertyId = @pId"
                , provider.ProvideDbParameter("@pId", DbType.Int32, definitionId));
        }

        /// <summary>
        /// Returns null when no row has the Id. Unlike GetDefinitionByName, an unparsable type on
        /// the first row throws DataException instead of being skipped.
        /// </summary>
        private CustomPropertyDefinition GetPropertyDefinitionById(int definitionId)
        {
            return
                sqlHelper.ExecuteReader<CustomPropertyDefinition>(null, @"SELECT * FROM CustomProperties WHERE Id = @id", reader =>
                {
                    while (reader.Read())
                    {
                        CustomPropertyType type;
                        if (Enum.TryParse(reader.GetString(2), true, out type))
                        {
                            return new CustomPropertyDefinition
                            {
                                Id = definitionId,
                                Name = reader.GetString(1),
                                Type = type
                            };
                        }
                        throw new DataException("wrong custom property type");
                    }
                    return null;
                }, provider.ProvideDbParameter("@id", DbType.Int32, definitionId));
        }

        /// <summary>
        /// Collects every NodeId into a list inside the reader callback, so the caller gets the
        /// complete set of Ids to iterate.
        /// </summary>
        private IEnumerable<int> GetNodesIds()
        {
            return sqlHelper.ExecuteReader(null, @"SELECT NodeId FROM DiscoveredNodes", reader =>
            {
                var ids = new List<int>();
                while (reader.Read())
                {
                    ids.Add(reader.GetInt32(0));
                }
                return ids;
            });
        }

        #region Nested type: CustomPropertyDefinition
        /// <summary>
        /// Holder for one CustomProperties row, used only by the private lookups.
        /// </summary>
        private class CustomPropertyDefinition
        {
            internal int Id { get; set; }

            internal string Name { get; set; }

            internal CustomPropertyType Type { get; set; }
        }

        #endregion
    }
}
