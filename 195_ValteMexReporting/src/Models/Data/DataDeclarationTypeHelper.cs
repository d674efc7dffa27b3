using Data = ValteMex.Reporting.Models.Data; // Nested class reference
using S = ValteMex.Reporting.Models.Selection;
using System.Xml.Serialization; // Different use of XML in classes. It was used during c# to java conversion

namespace ValteMex.Reporting.Models.Data
{
    /// <summary>
    /// Maps storage data types onto the smaller set of declaration types used for the UI.
    /// </summary>
    public class DataDeclarationTypeHelper
    {
        /// <summary>
        /// Convert data type to data declaration type
        /// </summary>
        /// <param name="dType">input type</param>
        /// <returns>converted type</returns>
        public static DataDeclarationType GetDataDeclarationType(DataType dType)
        {
            if (dType == DataType.String) return DataDeclarationType.Text;
            // All three integer widths map to the same Integer declaration type.
            if (dType == DataType.Integer64 || dType == DataType.Integer || dType == DataType.Integer16) return DataDeclarationType.Integer;
            if (dType == DataType.Double || dType == DataType.Single) return DataDeclarationType.Float;
            if (dType == DataType.Boolean) return DataDeclarationType.Boolean;
            if (dType == DataType.Char) return DataDeclarationType.Char;
            if (dType == DataType.Guid) return DataDeclarationType.Uuid;
            if (dType == DataType.DateTime) return DataDeclarationType.DateTime;
            if (dType == DataType.Byte) return DataDeclarationType.Byte;
            // Any type not listed falls back to NotSpecified instead of throwing.
            return DataDeclarationType.NotSpecified;
        }
    }
}
