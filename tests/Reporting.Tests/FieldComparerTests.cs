using System.Linq;
using ValteMex.Reporting.Impl.Selection;
using ValteMex.Reporting.Models.Data;
using ValteMex.Reporting.Models.Selection;
using Xunit;

namespace Reporting.Tests
{
    public class FieldComparerTests
    {
        private static Field TextField(string column) => new Field
        {
            RefID = new FieldRef("db", column, "System.String"),
            DataTypeInfo = new DataDeclaration { DataType = new DataType("System.String"), DeclType = DataDeclarationType.Text }
        };

        [Fact]
        public void FieldsWithTheSameRefIdFromSeparateLookups_AreKeptOnce()
        {
            var fields = new[] { TextField("Caption"), TextField("Caption"), TextField("Vendor") };

            var distinct = fields.Distinct(new FieldComparer()).Select(f => (string)f.RefID).ToList();

            Assert.Equal(new[] { (string)fields[0].RefID, (string)fields[2].RefID }, distinct);
        }
    }
}
