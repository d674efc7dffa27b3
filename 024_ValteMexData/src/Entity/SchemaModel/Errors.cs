/*
 * Builds the schema parser's error messages by filling resource templates from SchemaErrorStrings
 * with String.Format. Each method fixes which values go into which template and in what order. The
 * argument order must therefore match the placeholders of the chosen template.
 */
using System;
using System.Xml.Linq;
using ValteMex.Data.Entity.Resources;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal static class Errors
    {
        /// <summary>
        /// String.Format throws FormatException if a template refers to more arguments than the
        /// method passes.
        /// </summary>
        private static string FormatString(string s, params object[] args)
        {
            return (String.Format(s, args));
        }

        internal static string UnexpectedXmlElement(string p)
        {
            return FormatString(SchemaErrorStrings.UnexpectedElement, p);
        }

        /// <summary>
        /// Passes the name, its actual length and the limit, in that order.
        /// </summary>
        internal static string NameTooLong(string name, int length, int max)
        {
            return FormatString(SchemaErrorStrings.NameTooLong, name, length, max);
        }

        internal static string MalformedXml(int lineNumber, int linePosition)
        {
            return FormatString(SchemaErrorStrings.MalformedXml, lineNumber, linePosition);
        }

        internal static string AlreadyDefined(string name)
        {
            return FormatString(SchemaErrorStrings.AttributeAlreadyDefined, name);
        }

        internal static string EmptyName(string name)
        {
            return FormatString(SchemaErrorStrings.NoValueSpecified, name);
        }

        internal static string InvalidCardinality(string value)
        {
            return FormatString(SchemaErrorStrings.InvalidCardinality, value);
        }

        internal static string NamespaceNameTooLong(string name, int maxLength)
        {
            return FormatString(SchemaErrorStrings.NamespaceTooLong, name, maxLength);
        }

        internal static string UnknownType(string typename)
        {
            return FormatString(SchemaErrorStrings.UnknownType, typename);
        }

        public static string UnknownRelationShip(string relationship)
        {
            return FormatString(SchemaErrorStrings.UnknownRelation, relationship);
        }

        /// <summary>
        /// The template is returned unformatted, so any braces in it are not interpreted.
        /// </summary>
        public static string InvalidEntitySpace()
        {
            return SchemaErrorStrings.InvalidEntitySpace;
        }

        public static string UnknownProperty(string property, string entityType)
        {
            return FormatString(SchemaErrorStrings.UknownProperty, property, entityType);
        }

        public static string InvalidEndCount(string navigation)
        {
            return FormatString(SchemaErrorStrings.InvalidEndCount, navigation);
        }

        internal static string InvalidKeyRelationshipCount(string relationshipName)
        {
            return FormatString(SchemaErrorStrings.InvalidKeyRelationshipCount, relationshipName);
        }

        internal static string PropertyAlreadyDefined(string entityName, string propertyName)
        {
            return FormatString(SchemaErrorStrings.PropertyAlreadyDefined, entityName, propertyName);
        }

        internal static string MappingAlreadyDefined(string mappingName, string columnName)
        {
            return FormatString(SchemaErrorStrings.MappingAlreadyDefined, mappingName, columnName);
        }

        internal static string MissingAttribute(string attribute, string element)
        {
            return FormatString(SchemaErrorStrings.MissingAttribute, attribute, element);
        }

        /// <summary>
        /// Uses only the local name, so the element's XML namespace is left out of the message.
        /// </summary>
        internal static string MissingAttribute(string attribute, XElement element)
        {
            return MissingAttribute(attribute, element.Name.LocalName);
        }

        internal static string MissingEnd(EndType endType, string relationship)
        {
            // The end type appears as its enum member name in lower case. The invariant culture
            // keeps that text the same in every locale.
            return FormatString(SchemaErrorStrings.MissingEnd, endType.ToString().ToLowerInvariant(), relationship);
        }

        internal static string UknownPrimaryKeyReference(string foreignKeyName, string primaryKeyName, string entityTypeName)
        {
            return FormatString(SchemaErrorStrings.UnknownPrimaryKeyReference, foreignKeyName, primaryKeyName, entityTypeName);
        }
    }
}
