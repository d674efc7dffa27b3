/*
 * Exposes the result columns of a custom SQL data source as report fields under one fixed group
 * and one fixed category. The first GetFields call expands macros from the data source's
 * QueryContext in the command text. It then runs the text through the information service's
 * Orion.Reporting ExecuteSQL verb, limited to one row, and turns each returned column into a
 * Field. The list is cached, and every field lookup reads from it.
 */
using System;
using System.Data;
using System.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Reporting.Exceptions;
using ValteMex.Orion.Core.Strings;
using ValteMex.Reporting;
using ValteMex.Reporting.Models.Callback;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Schema;
using ValteMex.Reporting.Models.Selection;
using System.ServiceModel;
using ValteMex.Reporting.Models.FunctionTable;

namespace ValteMex.Orion.Core.Reporting
{
	internal class FieldProviderCustomSQL : IDataSourceFieldProvider
	{
		/// <summary>
		/// Fixed IDs for the single group and category; category and field lookups ignore the ID
		/// they are given.
		/// </summary>
		private static readonly string DefaultGroupID = "1";
		private static readonly string DefaultCategoryID = "2";

		private readonly SwisPropertyProvider provider;
		private readonly DataSource dataSource;
		private readonly IDataTableMacroProcessor macroProcessor;
		private System.Collections.Generic.List<Field> fields;

		public FieldProviderCustomSQL(SwisPropertyProvider provider, DataSource dataSource)
		{
			if (provider == null) throw new ArgumentNullException("provider");
			if (dataSource == null) throw new ArgumentNullException("dataSource");

			this.dataSource = dataSource;
			this.provider = provider;
			this.macroProcessor = new DataTableMacroProcessor();

			// Macros are registered here, before GetFields expands the command text with them.
			if (dataSource.QueryContext != null)
			{
				foreach (var item in dataSource.QueryContext)
				{
					macroProcessor.Context.Macros.Add(new MacroContext(
						item.Key,
						item.Value,
						MacroProcessingContext.DefaultFormattingString)
					);
				}
			}
		}

		internal SwisPropertyProvider Provider
		{
			get { return this.provider; }
		}

		public System.Collections.Generic.IEnumerable<FieldsGroup> GetGroups()
		{
			yield return new FieldsGroup() { DisplayName = Resources.LIBCODE_PS0_8, GroupID = DefaultGroupID };
		}

		public System.Collections.Generic.IEnumerable<FieldsCategory> GetCategories(string groupId)
		{
			// a category acts as a group
			return GetCategories();
		}

		public System.Collections.Generic.IEnumerable<FieldsCategory> GetCategories()
		{
			yield return new FieldsCategory() { DisplayName = Resources.LIBCODE_PS0_9, CategoryID = DefaultCategoryID };
		}

		public System.Collections.Generic.IEnumerable<Field> GetFields(string categoryId)
		{
			return GetFields();
		}

		public System.Collections.Generic.IEnumerable<Field> GetFields()
		{
			// The list is cached after the first successful query. A failed query leaves the cache
			// null, so the next call runs the query again.
			if (fields != null)
				return fields;

			DataTable table = null;
			using (var proxy = this.provider.ProxyCreator.Create())
			{
				try
				{
					table = proxy.Invoke<DataTable>("Orion.Reporting", "ExecuteSQL",
						this.macroProcessor.ParseMacros(this.dataSource.CommandText),
						new System.Collections.Generic.Dictionary<string, object>(),
						1, // maximal number of rows to be returned
						false);
				}
				catch (FaultException<InfoServiceFaultContract> exc)
				{
					// Only service faults are wrapped, adding the fault message and the command
					// text; other exceptions propagate unchanged.
					throw new ExecutionFailedException(() =>
						string.Format(Resources.WEBCODE_RB0_6, exc.Detail.Message, this.dataSource.CommandText, exc));
				}

				// Only the column schema is used; the returned row, if any, is ignored.
				this.fields = table.Columns.Cast<DataColumn>().Select(n => CreateField(n)).ToList();
				return this.fields;
			}
		}

		public Field GetField(string fieldRefID)
		{
			if (string.IsNullOrEmpty(fieldRefID))
				throw new ArgumentNullException("fieldRefID");

			// A null or empty ID throws ArgumentNullException before this explicit conversion. An
			// unknown field throws FieldNotFoundException naming the property and entity.
			var fieldRef = (FieldRef)fieldRefID;

			Field field;
			if (!TryGetField(fieldRef, out field))
				throw new FieldNotFoundException(() => string.Format(Resources.WEBCODE_RB0_5, fieldRef.PropertyName, fieldRef.EntityName), fieldRef.PropertyName);

			return field;
		}

		public bool TryGetField(FieldRef fieldRef, out Field field)
		{
			if (fieldRef == null)
				throw new ArgumentNullException("fieldRef");
			var allFields = GetFields();
			// This may run the SQL query on first use, and the first field whose RefID equals the
			// requested reference wins.
			field = allFields.FirstOrDefault(n => n.RefID == fieldRef);
			return field != null;
		}

		/// <summary>
		/// Custom SQL fields expose no time field, no data series and no ancestor names, and
		/// IsAccessibleFrom accepts every source entity.
		/// </summary>
		public bool TryGetTimeField(FieldRef fieldRefId, out Field field)
		{
			field = null;
			return false;
		}

		public System.Collections.Generic.IEnumerable<Field> GetDataSeriesFields(ValteMex.Reporting.Models.Selection.FieldRef fieldRefId)
		{
			return Enumerable.Empty<Field>();
		}

		public System.Collections.Generic.IEnumerable<Field> GetAncestorDisplayNameFields(ValteMex.Reporting.Models.Selection.FieldRef fieldRefId)
		{
			return Enumerable.Empty<Field>();
		}

		public bool IsAccessibleFrom(string sourceEntityName, FieldRef fieldRefId)
		{
			return true;
		}

		private Field CreateField(DataColumn column)
		{
			Field field = new Field();
			field.Name = column.ColumnName;
			// The reference is built from the fixed entity name db, the column name and the
			// column's CLR type name, e.g. db, Total, System.Int32.
			field.RefID = new FieldRef("db", column.ColumnName, column.DataType.ToString());

			SwisProperty swisProperty = null;

			if (swisProperty != null)
			{
				field.DataTypeInfo = swisProperty.DataDeclaration;
			}
			else
			{
				// The type information comes from the column's CLR type name, mapped to a
				// declaration type by DataDeclarationTypeHelper.
				DataType type = new DataType(column.DataType.ToString());
				DataDeclarationType declType = DataDeclarationTypeHelper.GetDataDeclarationType(type);
				field.DataTypeInfo = new DataDeclaration()
				{
					DataType = type,
					DeclType = declType
				};
			}

			field.DisplayName = column.ColumnName;
			return field;
		}
	}

}
