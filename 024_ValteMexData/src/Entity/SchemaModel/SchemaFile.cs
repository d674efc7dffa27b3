/*
 * Static entry point that checks a file name or an XmlReader argument and passes it to
 * SchemaReader to build a Schema; the private constructor keeps it from being instantiated.
 */
using System.Xml;
using ValteMex.Data.Utility;
using ValteMex.Data.Entity.SchemaModel;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class SchemaFile
    {
        private SchemaFile()
        { }

        public static Schema Parse(string filename)
        {
            ArgumentCheck.NotNullOrEmpty(filename, "filename");
            return SchemaReader.ReadSchema(filename);
        }

        public static Schema Parse(XmlReader reader)
        {
            ArgumentCheck.NotNull(reader, "reader");
            return SchemaReader.ReadSchema(reader);
        }
    }
}
