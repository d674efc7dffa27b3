/*
 * Exposes the columns of a custom SWQL data source's query as report fields, all under one fixed
 * group and one fixed category. The constructor loads the data source's query context into a macro
 * processor. The first call to GetFields runs the command text with its macros expanded and " WITH
 * SCHEMAONLY" appended, turns each returned column into a Field, and caches the list. Every lookup
 * method reads that cached list, so a query fault surfaces on whichever call first needs the
 * fields.
 */
using ValteMex.Logging;
#region Usings

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using LibCode = ValteMex.Orion.Core.Strings.Resources;
using WebCode = ValteMex.Orion.Core.Strings.Resources;
using ValteMex.Reporting;
using ValteMex.InformationService.Contract2;

using ValteMex.Orion.Core.Common;

using ValteMex.Orion.Core.Reporting.Exceptions;

using ValteMex.Reporting.Models.Data;

using ValteMex.Reporting.Models.Selection;
#endregion

namespace ValteMex.Orion.Core.Reporting
{
    internal class FieldProviderCustomSWQL : IDataSourceFieldProvider
    {
        private static readonly Log log = new Log();
        /// <summary>
        /// Fixed IDs returned by GetGroups and GetCategories; the groupId and categoryId arguments
        /// of the overloads are ignored, so callers always get this single group and category.
        /// </summary>
        private static readonly string DefaultGroupID    = "1";
        private static readonly string DefaultCategoryID = "2";

        private readonly SwisPropertyProvider provider;
        private readonly DataSource dataSource;
        private readonly IDataTableMacroProcessor macroProcessor;

        /// <summary>
        /// Cached result of GetFields, null until a query succeeds; if the query throws, it stays
        /// null and the next call queries again.
        /// </summary>
        private List<Field> fields;


        public FieldProviderCustomSWQL(SwisPropertyProvider provider, DataSource dataSource)
        {
            if (provider == null)
            {
                throw new ArgumentNullException("provider");
            }

            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            this.dataSource = dataSource;
            this.provider = provider;

            this.macroProcessor = new DataTableMacroProcessor();

            if (dataSource.QueryContext != null)
            {
                foreach (var keyvalue in dataSource.QueryContext)
                {
                    // Each query-context entry becomes a macro with the default formatting string,
                    // so its value is substituted when GetFields expands the command text.
                    this.macroProcessor.Context.Macros.Add(new MacroContext(keyvalue.Key, keyvalue.Value, MacroProcessingContext.DefaultFormattingString));
                }
            }
        }

        public IEnumerable<FieldsGroup> GetGroups()
        {
            yield return new FieldsGroup
                             {
                                 DisplayName = LibCode.LIBCODE_PS0_8,
                                 GroupID = DefaultGroupID
                             };
        }

        public IEnumerable<FieldsCategory> GetCategories(string groupId)
        {
            return GetCategories();
        }

        public IEnumerable<FieldsCategory> GetCategories()
        {
            yield return new FieldsCategory
            {
                DisplayName = LibCode.LIBCODE_PS0_9,
                CategoryID = DefaultCategoryID
            };
        }

        public IEnumerable<Field> GetFields(string categoryId)
        {
            return GetFields();
        }

        public IEnumerable<Field> GetFields()
        {
            if (this.fields != null)
            {
                return this.fields;
            }

            using (IInformationServiceProxy2 proxy = this.provider.ProxyCreator.Create())
            {
                DataTable tbl;
                try
                {
                    // The suffix is appended before ParseMacros runs, so the whole string passes
                    // through macro expansion; the resulting table is used only for its column
                    // descriptions via SwisSchemaOnly.FromTable.
                    tbl = proxy.Query(this.macroProcessor.ParseMacros(this.dataSource.CommandText + " WITH SCHEMAONLY"));
                }
                catch (FaultException<InfoServiceFaultContract> ex)
                {
                    throw new ExecutionFailedException(
                        () =>
                        string.Format(WebCode.WEBCODE_RB0_6, ex.Detail.Message, this.dataSource.CommandText, ex));
                }

                IEnumerable<SwisColumnInfo> columns = SwisSchemaOnly.FromTable(tbl);
                fields = columns.Select(n => CreateField(n)).ToList();
                return fields;
            }
        }

        public Field GetField(string fieldRefID)
        {
            // An empty string also throws ArgumentNullException, not ArgumentException.
            if (string.IsNullOrEmpty(fieldRefID))
            {
                throw new ArgumentNullException("fieldRefID");
            }

            // Relies on FieldRef's implicit conversion from string.
            FieldRef refId = fieldRefID;

            Field field;
            if (!this.TryGetField(refId, out field))
            {
                throw new FieldNotFoundException(
                    () => string.Format(WebCode.WEBCODE_RB0_5, refId.PropertyName, refId.EntityName),
                    refId.PropertyName);
            }

            return field;
        }

        public bool TryGetField(FieldRef fieldRef, out Field field)
        {
            if (fieldRef == null)
            {
                throw new ArgumentNullException("fieldRef");
            }

            var fields = GetFields();
            // An exact match on the raw Data value wins; only when none matches does it fall back
            // to FieldRef's == comparison, and the first hit in column order is returned.
            field = fields.FirstOrDefault(n => n.RefID.Data == fieldRef.Data) ??
                              fields.FirstOrDefault(n => n.RefID == fieldRef);

            return field != null;
        }

        public bool TryGetTimeField(FieldRef fieldRefId, out Field field)
        {
            // A time field must exist, be declared as Date and have IsStatistic set to true; in
            // every other case field is reset to null and false is returned, even when the field
            // exists.
            if (TryGetField(fieldRefId, out field) && field.DataTypeInfo.DeclType == DataDeclarationType.Date)
            {
                if (field.DataTypeInfo.IsStatistic.HasValue)
                {
                    return field.DataTypeInfo.IsStatistic.Value;
                }
            }

            field = null;
            return false;
        }

        /// <summary>
        /// No data-series or ancestor fields are offered, and IsAccessibleFrom reports every field
        /// reachable from any entity.
        /// </summary>
        public IEnumerable<Field> GetDataSeriesFields(FieldRef fieldRefId)
        {
            return Enumerable.Empty<Field>();
        }

        public IEnumerable<Field> GetAncestorDisplayNameFields(FieldRef fieldRefId)
        {
            return Enumerable.Empty<Field>();
        }

        public bool IsAccessibleFrom(string sourceEntityName, FieldRef fieldRefId)
        {
            return true;
        }

        private Field CreateField(SwisColumnInfo column)
        {
            var field = new Field();
            SwisProperty prop = null;
            // Property columns are resolved against the entity metadata; computed columns and
            // unrecognized types fall through to raw column data, and only the unrecognized ones
            // are logged.
            if (column.GetColumnType() == SwisColumnType.Property)
            {
                prop = provider.GetEntity(column.Entity)[column.Name];
            }
            else if (column.GetColumnType() != SwisColumnType.Computed)
            {
                log.InfoFormat("Unknonwn column type {0}. Return pure column data", column.Type);
            }

            if (prop != null)
            {
                // The alias goes into RefID only when it differs from the property name: alias
                // "NodeName" on property "Caption" gives a three-part ref, while alias "Caption"
                // or no alias gives a two-part ref.
                if (!string.IsNullOrEmpty(column.Alias) && !column.Alias.Equals(prop.Name))
                {
                    field.RefID = new FieldRef(prop.EntityName, prop.Name, column.Alias);
                }
                else
                {
                    field.RefID = new FieldRef(prop.EntityName, prop.Name);
                }
                field.DataTypeInfo = prop.DataDeclaration;
            }
            else
            {
                // Non-property columns get the entity name "db", with the alias and the column
                // type as the other parts, and a declaration type derived from the column's data
                // type.
                field.RefID = new FieldRef("db", column.Alias, column.Type);
                var dataTypeInfo = new DataType(column.DataType);
                var declarationType = dataTypeInfo.GetDataDeclarationType();
                field.DataTypeInfo = new DataDeclaration {DataType = dataTypeInfo, DeclType = declarationType};
            }
            // Name and DisplayName are always the column alias, for property columns too, so an
            // empty alias yields an empty name.
            field.Name = column.Alias;
            field.DisplayName = column.Alias;
            return field;
        }
    }
}
