/*
 * Renders a value as a string, with the format chosen by the argument's declared type, not by the
 * runtime value. Booleans, bytes, GUIDs and integers come out bare in invariant form. Dates and
 * all other values are wrapped in double quotes by EscapeString, with any inner quotes doubled.
 */
using System;
using System.Globalization;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.Expressions
{
    internal class EscapeSwisUriValueFunctionExpression : BaseFunctionExpression
    {
        public EscapeSwisUriValueFunctionExpression(IExpression inputExpression)
            : base(FunctionExpressionType.EscapeSwisUriValue, TypeInformation.String, inputExpression)
        {
            if (inputExpression == null)
                throw new ArgumentNullException("inputExpression");
        }

        public override string Name => "EscapeSwisUriValue";

        public override object Evaluate(IToople tuple)
        {
            var value = _argumentExpressions[0].Evaluate(tuple);
            if (value == DBNull.Value)
                return value;

            var type = _argumentExpressions[0].Type;
            if (type == TypeInformation.Boolean
                || type == TypeInformation.Byte
                || type == TypeInformation.Guid
                || type == TypeInformation.Int16
                || type == TypeInformation.Int32
                || type == TypeInformation.Int64)
            {
                return (value as IFormattable) != null
                    ? ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture)
                    : value.ToString();
            }
            if (type == TypeInformation.DateTime)
            {
                var valueAsDate = (DateTime)value;
                var valueAsString = valueAsDate.ToString("yyyy-MM-dd HH:mm:ss.fffffff");
                // Seven fractional digits are written, and four trailing zeros are cut so whole
                // milliseconds keep three digits: 05:06:07.1230000 becomes 05:06:07.123, while
                // 05:06:07.1234567 stays as it is.
                if (valueAsString.EndsWith("0000", StringComparison.OrdinalIgnoreCase))
                    valueAsString = valueAsString.Substring(0, valueAsString.Length - 4);

                return EscapeString(valueAsString);
            }
            return (value as IFormattable) != null
                ? EscapeString(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture))
                : EscapeString(value.ToString());
        }

        private string EscapeString(string input)
        {
            // Doubles each embedded quote and wraps the result in quotes, so a"b becomes "a""b".
            return "\"" + input.Replace("\"", "\"\"") + "\"";
        }
    }
}
