/*
 * Parses a function element of the schema XML into an immutable Internal record and exposes it
 * through an outer FunctionElement bound to a parent. The record holds the name, type name, return
 * type, pass-through flag and optional inverse. Internal.Read reports every missing required
 * attribute before giving up with null, and otherwise builds the record through
 * SchemaElementInternalFactory. Every property of the outer element reads through
 * InternalFunctionElement.
 */
using ValteMex.Data.Utility;
using System;
using System.Xml.Linq;
using ValteMex.Data.Entity.Resources;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class FunctionElement : SchemaElement, IFunctionElement
    {
        #region Internal Class

        internal class Internal : SchemaElement.Internal<FunctionElement>
        {
            #region Constructor

            internal Internal(string name, string typeName, string returnType, bool supportsPassThrough, string inverse = null)
                : base(name)
            {
                // Name, type name and return type must all be non-empty. Inverse is optional and
                // may be null.
                ArgumentCheck.NotNullOrEmpty(name, "name");
                ArgumentCheck.NotNullOrEmpty(typeName, "typeName");
                ArgumentCheck.NotNullOrEmpty(returnType, "returnType");

                _typeName = typeName;

                _returnType = returnType;
                _supportsPassThrough = supportsPassThrough;
                _inverse = inverse;
            }

            #endregion

            #region Properties

            private readonly string _returnType;
            private readonly bool _supportsPassThrough;
            private readonly string _inverse;
            private readonly string _typeName;

            internal string ReturnType
            {
                get { return _returnType; }
            }

            public bool SupportsPassThrough
            {
                get { return _supportsPassThrough; }
            }

            public string TypeName
            {
                get { return _typeName; }
            }

            public string Inverse
            {
                get { return _inverse; }
            }

            #endregion

            #region Functions

            internal override FunctionElement GetOuterSchemaElement(SchemaElement parent)
            {
                return new FunctionElement(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // ReSharper disable once PossibleNullReferenceException
                element.Verify("function");
                var name = element.ExplicitAttribute("name");
                // Each missing attribute is reported on its own and reading continues, so one pass
                // reports all three when none is present.
                if (name == null)
                {
                    context.MissingAttribute(element, "name");
                }
                var typename = element.ExplicitAttribute("type");
                if (typename == null)
                {
                    context.MissingAttribute(element, "type");
                }
                var returnType = element.ExplicitAttribute("returnType");
                if (returnType == null)
                {
                    context.MissingAttribute(element, "returnType");
                }
                // The XML attribute is spelled supportsPassthrough, with a lower-case t, unlike
                // the Internal property's name.
                var supportsPassThrough = element.GetBool("supportsPassthrough");
                // The explicit string cast gives null when inverse is absent, the same value as
                // the constructor's default.
                var inverse = (string)element.Attribute("inverse");

                // Only null is tested, so an attribute given with an empty value passes this check
                // and goes on to the factory.
                if (name == null || typename == null || returnType == null)
                {
                    return null;
                }

                return SchemaElementInternalFactory.FunctionElement(name, typename, returnType, supportsPassThrough, inverse);
            }

            #endregion
        }

        #endregion

        #region Constructor

        internal FunctionElement(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        #endregion

        #region Properties

        public string TypeName
        {
            get { return InternalFunctionElement.TypeName; }
        }

        public string ReturnTypeName
        {
            // The outer name ReturnTypeName maps to the record's ReturnType, which is internal
            // rather than public on the record.
            get { return InternalFunctionElement.ReturnType; }
        }

        public bool SupportsPassthrough
        {
            get { return InternalFunctionElement.SupportsPassThrough; }
        }

        public string Inverse
        {
            get { return InternalFunctionElement.Inverse; }
        }

        /// <summary>
        /// Casts the base's stored record back to Internal. Every outer property goes through this.
        /// </summary>
        internal Internal InternalFunctionElement
        {
            get { return (Internal)InternalElement; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Double dispatch to the visitor's FunctionElement overload.
        /// </summary>
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        #endregion
    }
}
