/*
 * Validates a bound collection of FileInfo objects chosen for upload. It fails when the value is
 * not such a sequence or is empty, and fails when the combined file size exceeds the limit.
 * Otherwise it returns a valid result.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using ValteMex.Diags.Strings;
using ValteMex.Diagnostics.View;

namespace ValteMex.Diagnostics.Validation
{
    public class UploadFilesValidator : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {

            object boundValue = GetBoundValue(value);
            ValidationResult result = null;

            // Any value that is not an IEnumerable<FileInfo> becomes null here and is reported the
            // same way as an empty selection.
            var fileInfos = boundValue as IEnumerable<FileInfo>;

            // ToList enumerates the source once, so the Any and Sum checks below work on the same
            // materialized list.
            var files = fileInfos?.ToList();
            if (files == null || !files.Any())
            {
                result = new ValidationResult(false, Resources.DIAGNCFGDATA_IO1_41);
            }
            else if (files.Select(x => x.Length).Sum() > 2147483648L)
            {
                // 2147483648 bytes is 2^31 (2 GiB), and the comparison is strict, so a total of
                // exactly 2147483648 bytes still passes.
                result = new ValidationResult(false, string.Format(Resources.DIAGNCFGDATA_IO1_35, ByteToKiloByteConverter.SizeSuffix(2147483648L, 1)));
            }
            else
                result = new ValidationResult(true, null);

            return result;
        }

        /// <summary>
        /// When given a BindingExpression, this uses the data item and binding path to read the
        /// current property value, as NameValidator does.
        /// </summary>
        private object GetBoundValue(object value)
        {
            if (value is BindingExpression)
            {
                var expression = (BindingExpression)value;
                object dataItem = expression.DataItem;
                string boundPropertyName = expression.ParentBinding.Path.Path;

                return dataItem.GetType().GetProperty(boundPropertyName).GetValue(dataItem, null);
            }

            return value;
        }
    }

}
