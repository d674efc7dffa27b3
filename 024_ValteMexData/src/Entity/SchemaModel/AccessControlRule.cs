/*
 * Models one "allow" rule of an access control element: a non-empty set of operation flags paired
 * with an optional right. The nested Internal class reads the rule from an XML element through a
 * ParserContext, turning the "operations" attribute into flags with the string overload of
 * TranslateOperations and reporting a missing attribute or unknown letters as errors. The outer
 * AccessControlRule wraps an Internal for a given parent and exposes its values. The flags
 * overload of TranslateOperations writes the flags back as letters, so both overloads must accept
 * the same five letters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Includes the schema elements associated with defining an <see cref="IAccessControl"/>.
    /// All rules together then define which client is allowed to perform which operations
    /// on a given entity, its add-on and/or its navigational properties.
    /// </summary>
    [DebuggerDisplay("'{Operations}' for {DisplayRight}")]
    internal class AccessControlRule : SchemaElement, IAccessControlRule
    {
        public AccessControlRule(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement) { }

        public AccessControlOperations Operations => InternalRuleElement.Operations;

        public string Right => InternalRuleElement.Right;

        internal Internal InternalRuleElement => (Internal) InternalElement;

        /// <summary>
        /// Used only for the debugger display, where a null Right is shown as "&lt;all&gt;".
        /// </summary>
        internal string DisplayRight => Right ?? "<all>";

        /// <summary>
        /// Letters are matched without regard to case and whitespace is skipped. Each of c, r, u, d
        /// and i ORs in one flag, so repeats are harmless. Any other character is collected into
        /// unrecognized. For example, " Rx r" gives Read with unrecognized ['x']. An empty or
        /// all-whitespace string gives no flags and a null unrecognized.
        /// </summary>
        internal static AccessControlOperations TranslateOperations(string operation, out char[] unrecognized)
        {
            var operations = (AccessControlOperations) 0;
            List<char> unrecognizedOperation = null;
            foreach (var c in operation.Where(c => !char.IsWhiteSpace(c)))
            {
                switch (c)
                {
                    case 'C':
                    case 'c':
                        operations |= AccessControlOperations.Create;
                        break;
                    case 'R':
                    case 'r':
                        operations |= AccessControlOperations.Read;
                        break;
                    case 'U':
                    case 'u':
                        operations |= AccessControlOperations.Update;
                        break;
                    case 'D':
                    case 'd':
                        operations |= AccessControlOperations.Delete;
                        break;
                    case 'I':
                    case 'i':
                        operations |= AccessControlOperations.Invoke;
                        break;
                    default:
                        // The list is created only on the first unknown character, so unrecognized
                        // stays null when every character is known. The input length is an upper
                        // bound on its size.
                        unrecognizedOperation = unrecognizedOperation ?? new List<char>(operation.Length);
                        unrecognizedOperation.Add(c);
                        break;
                }
            }

            // Callers must check for null, because this is never an empty array.
            unrecognized = unrecognizedOperation != null ? unrecognizedOperation.ToArray() : null;
            return operations;
        }

        /// <summary>
        /// Letters are written in the fixed order c, r, u, d, i and in lower case, whatever the
        /// input order was. For example, input "RC" read back gives "cr". Bits other than these
        /// five flags are not written.
        /// </summary>
        internal static string TranslateOperations(AccessControlOperations operations)
        {
            var operationBuilder = new StringBuilder(5);
            if ((operations & AccessControlOperations.Create) != 0)
            {
                operationBuilder.Append('c');
            }

            if ((operations & AccessControlOperations.Read) != 0)
            {
                operationBuilder.Append('r');
            }

            if ((operations & AccessControlOperations.Update) != 0)
            {
                operationBuilder.Append('u');
            }

            if ((operations & AccessControlOperations.Delete) != 0)
            {
                operationBuilder.Append('d');
            }

            if ((operations & AccessControlOperations.Invoke) != 0)
            {
                operationBuilder.Append('i');
            }

            return operationBuilder.ToString();
        }

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor.Visit(AccessControlRule)"/> on the passed visitor.
        ///</summary>
        ///<param name="visitor">The visitor to call.</param>
        ///<exception cref="ArgumentNullException">The input visitor is a null reference.</exception>
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor{TResult}.Visit(SchemaElement)"/> on the passed visitor.
        ///</summary>
        ///<param name="visitor">The visitor to call.</param>
        ///<exception cref="ArgumentNullException">The input visitor is a null reference.</exception>
        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        internal class Internal : SchemaElement.Internal<AccessControlRule>
        {
            private readonly AccessControlOperations _operations;

            private readonly string _right;

            internal Internal(AccessControlOperations operations)
            {
                // A rule must allow at least one operation. When Read gets an operations attribute
                // made only of whitespace or unknown letters, the translated value is zero and
                // this constructor throws after the error has been reported.
                if (operations == 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(operations), "Set of operations is required.");
                }

                _operations = operations;
            }

            internal Internal(AccessControlOperations operations, string right)
                : this(operations)
            {
                // Surrounding whitespace is removed from the right, and a null right stays null.
                _right = right?.Trim();
            }

            public string Right => _right;

            public AccessControlOperations Operations => _operations;

            internal override AccessControlRule GetOuterSchemaElement(SchemaElement parent) =>
                new AccessControlRule(parent, this);

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("allow");
                var operations = element.ExplicitAttribute("operations");
                // A missing attribute is reported and null is returned, and
                // AccessControl.Internal.Read filters null rules out.
                if (operations == null)
                {
                    context.MissingAttribute(element, "operations");
                    return null;
                }

                char[] unrecognized;
                var translatedOperations = TranslateOperations(operations, out unrecognized);
                // Unknown letters are reported as an error, but reading goes on with the flags
                // that were recognized.
                if (unrecognized != null && unrecognized.Length > 0)
                {
                    context.AddError(
                     ErrorCode.IgnoredConstruct,
                     SchemaErrorSeverity.Error,
                     $"Operations '{new string (unrecognized)}' not known.");
                }

                // The right is optional and has a null default.
                var right = XmlExtensions.Attribute(element, "right", null);
                return new Internal(translatedOperations, right);
            }
        }
    }
}
