/*
 * Turns an XML query response into a DataTable. Columns come from the column elements of the first
 * resultset element, added in ordinal order with a .NET type resolved from their type attribute.
 * Rows come from the row elements of the first data element, and each child cell is mapped to a
 * column by the number in its element name. The static constructor registers
 * CustomBooleanConverter for bool through TypeDescriptor.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ValteMex.InformationService.Linq.Helpers
{
    /// <summary>
    /// QueryResultTranslator
    /// </summary>
    public static class QueryResultTranslator
    {
        /// <summary>
        /// Static constructor for <see cref="QueryResultTranslator"/> class
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2207:InitializeValueTypeStaticFieldsInline")]
        static QueryResultTranslator()
        {
            // The registration is process-wide: any later
            // TypeDescriptor.GetConverter(typeof(bool)) anywhere returns CustomBooleanConverter.
            TypeDescriptor.AddAttributes(typeof(bool), new Attribute[] { new TypeConverterAttribute(typeof(CustomBooleanConverter)) });
        }

		/// <summary>
		/// Converts to data table.
		/// </summary>
		/// <param name="result">The result.</param>
		/// <returns>Data table.</returns>
        public static DataTable ToDataTable(XElement result)
        {
            DataTable dt = new DataTable("result");

            XNamespace suds = "http://schemas.valtemex.com/2007/08/informationservice";
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";

            // ElementAt(0) throws when the response has no resultset element, while a missing data
            // element is handled below.
            XElement resultset = result.Descendants(suds + "resultset").ElementAt(0);
            var data = result.Descendants(suds + "data");
            
            // With no data element the table is returned with no columns at all, because columns
            // are only added after this check.
            if (!data.Any())
            {
                return dt;
            }

			XElement rows = data.ElementAt(0);
			
			// add colunms
            var columns = resultset.Elements(suds + "column");
            for (int i = 0; i < columns.Count(); i++)
            {
                // Columns are picked by ordinal attribute rather than document order so that
                // DataTable column indexes match the cell numbers; type names get a "System."
                // prefix, with "Type" read as String, so "Int32" becomes System.Int32. A missing
                // ordinal makes ElementAt(0) throw.
                XElement column = columns.Where(p => p.Attribute("ordinal").Value == i.ToString()).ElementAt(0);
                
				// get type of columns
                String typeString = "System." + (column.Attribute("type").Value == "Type" ? "String" : column.Attribute("type").Value);

				// resolve type
                Type type = ResolveType(typeString);

                // An unresolvable type stops the whole conversion instead of skipping the column.
                if (type != null)
                {
					// add column to data table
                    dt.Columns.Add(column.Attribute("name").Value, type);
                }
				else
				{
					throw new InvalidOperationException(string.Format("Type {0} is not recognized type", typeString));
				}
            }

			// add rows
			foreach (XElement rowElement in rows.Elements(suds + "row"))
            {
                DataRow row = dt.NewRow();

                // A row with no child elements is still added, with all fields left at DBNull.
                if (rowElement.HasElements)
                {
					// add cell values
                    foreach (XElement cellElemnet in rowElement.Elements())
                    {
                        // Cell names are "c" followed by the column index, so "c3" fills the
                        // fourth column; Replace strips every "c" and only the digits remain.
                        int cellIndex = Int32.Parse(cellElemnet.Name.LocalName.Replace("c", String.Empty));
                        Type cellType = dt.Columns[cellIndex].DataType;

                        // xsi:nil="true", in any letter case, is checked before the type dispatch,
                        // so a nil cell of any type becomes DBNull.
                        XAttribute nilAttr = cellElemnet.Attribute(xsi + "nil");
                        if (nilAttr != null && nilAttr.Value.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            row[cellIndex] = DBNull.Value;
                        }
                        else if (cellType == typeof(Guid))
                        {
                            row[cellIndex] = Guid.Parse(cellElemnet.Value);
                        }
                        else if (cellType == typeof(Uri))
                        {
                            row[cellIndex] = new Uri(cellElemnet.Value);
                        }
                        else if (cellType == typeof(string[]))
                        {
                            // Each child element is one array entry; a cell without children gives
                            // an empty array rather than DBNull.
                            if (cellElemnet.HasElements)
                            {
                                row[cellIndex] = cellElemnet.Elements().Select(p => p.Value).ToArray();
                            }
                            else
                            {
                                row[cellIndex] = new string[] { };
                            }
                        }
                        else if (cellType == typeof(byte[]))
                        {
                            // Bytes arrive either as one child element per byte in decimal text,
                            // or as Base64 text when there are no children.
                            if (cellElemnet.HasElements)
                            {
                                row[cellIndex] = cellElemnet.Elements().Select(p => Byte.Parse(p.Value)).ToArray();
                            }
                            else
                            {
                                row[cellIndex] = Convert.FromBase64String(cellElemnet.Value);
                            }
                        }
                        else
                        {
                            // Invariant culture makes number and date text parse the same whatever
                            // the current culture, for example "." as the decimal separator.
                            row[cellIndex] = Convert.ChangeType(cellElemnet.Value, cellType, CultureInfo.InvariantCulture);
                        }
                    }
                }

                dt.Rows.Add(row);
            }

            return dt;
        }

		/// <summary>
		/// Parses string to .NET Type
		/// </summary>
		/// <param name="typeString"></param>
		/// <returns></returns>
		private static Type ResolveType(String typeString)
		{
			// resolve type
			Type type = Type.GetType(typeString);
			// Fallbacks for names Type.GetType does not resolve: System.Uri maps to Uri,
			// System.Blob and System.Binary map to byte[], and anything else stays null so the
			// caller throws.
			if(type == null)
			{
				if(typeString == "System.Uri")
				{
					type = typeof(Uri);
				}
				else if (typeString == "System.Blob" || typeString == "System.Binary")
				{
					type = typeof(byte[]);
				}
			}
			return type;
		}
    }
}
