/*
 * Describes one result field as an immutable record of its position, name, type and an optional
 * XML path, and only code inside the assembly can create one.
 */
using System;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query
{
    public sealed class FieldMetadata
    {
        private readonly string name;
        private readonly int ordinal;
        private readonly TypeInformation fieldType;

        private readonly XmlPath xmlPath;

        /// <summary>
        /// The XML path stays null when the three-argument constructor is used instead.
        /// </summary>
        internal FieldMetadata(int ordinal, string name, TypeInformation fieldType, XmlPath xmlPath)
            : this(ordinal, name, fieldType)
        {
            this.xmlPath = xmlPath;
        }

        internal FieldMetadata(int ordinal, string name, TypeInformation fieldType)
        {
            // Only the name is checked; a null type is accepted and stored as is.
            if (name == null) throw new ArgumentNullException("name");

            this.ordinal = ordinal;
            this.name = name;
            this.fieldType = fieldType;
        }

        public string Name { get { return name; } }

        public int Ordinal { get { return ordinal; } }

        public TypeInformation FieldType { get { return fieldType; } }

        public XmlPath XmlPath { get { return xmlPath; } }
    }
}
