/*
 * Renders a sequence of objects as an HTML table string, with one column per public property of T
 * and one row per record. FormatTable wraps the header row from FormatHeader and the rows from
 * FormatBody, which calls FormatRecord for each record. The header and the rows both read
 * typeof(T).GetProperties(), so they share one column list. Header text comes from the
 * DisplayAttribute name when one is set, otherwise from the property name.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using ValteMex.Administration.Contract.Utils.Extensions;
using ValteMex.Orion.Common.TableFormatters;

namespace ValteMex.Orion.ActiveDiagnostics.Core.TableFormatters
{
    public class HtmlTableFormatter<T> : ITableFormatter<T>
        where T : class, new()
    {
        public string FormatTable(IEnumerable<T> results, bool showHeaderForEmptyGrid = false, bool isLarge = false)
        {
            // A null sequence is treated as empty. With showHeaderForEmptyGrid true, empty input
            // gives a table holding only the header row; otherwise it gives an empty string.
            results = results ?? Enumerable.Empty<T>();
            if (!showHeaderForEmptyGrid && !results.Any())
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            builder.Append(isLarge ? "<table class=\"table-large\">" : "<table>");
            builder.Append(FormatHeader());
            builder.Append(FormatBody(results));
            builder.Append("</table>");

            return builder.ToString();
        }

        private string FormatBody(IEnumerable<T> results)
        {
            results = results ?? Enumerable.Empty<T>();
            if (!results.Any())
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            results.ForEach(r => builder.Append(FormatRecord(r)));

            return builder.ToString();
        }

        private string FormatHeader()
        {
            var builder = new StringBuilder();
            builder.Append("<tr>");
            typeof (T).GetProperties()
                      .ForEach(
                          c =>
                          {
                              string name = c.GetCustomAttribute<DisplayAttribute>()?.Name ?? c.Name;
                              builder.Append($"<th>{name}</th>");
                          });
            builder.Append("</tr>");
            return builder.ToString();
        }

        private string FormatRecord(T record)
        {
            // A null record produces no row, so the table can hold fewer rows than the input has
            // items.
            if (record == null)
            {
                return string.Empty;
            }

            var properties = typeof (T).GetProperties();
            // A type with no public properties has no cells to write, so its records produce no
            // row at all.
            if (!properties.Any())
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            builder.Append("<tr>");
            properties.ForEach(
                c =>
                {
                    // Null property values show as the literal "NULL", and values are written
                    // HTML-encoded.
                    string value = c.GetValue(record, null)?.ToString() ?? "NULL";
                    builder.Append($"<td>{WebUtility.HtmlEncode(value)}</td>");
                });
            builder.Append("</tr>");
            return builder.ToString();
        }
    }
}
