/*
 * Parses a verb element of the schema XML into an immutable Internal record and presents it
 * through an outer EntityVerb bound to a parent. Internal.Read checks the element name and
 * requires name and codebehind. It derives the flags, inherits the internal flag and features from
 * the parent, and reads the optional access control and arguments children. The outer element
 * forwards simple values to InternalEntityVerb. It builds its AccessControl and Arguments wrappers
 * lazily, parents each to the verb and caches it after the first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ValteMex.Data.Utility;
using ValteMex.Data.Entity.Resources;

namespace ValteMex.Data.Entity.SchemaModel
{
    internal class EntityVerb : SchemaElement, IEntityVerb
    {
        #region Internal Class

        internal class Internal : SchemaElement.Internal<EntityVerb>
        {
            #region Constructor

            internal Internal(string name, string methodName, string codebehind, bool preserveRefs, AccessControl.Internal accessControl,
                string displayName, string description, DynamicVerbArguments.Internal arguments, string returnType,
                string obsolescenceReason = null, bool isInternal = false, SourcePositionInfo sourcePositionInfo = default(SourcePositionInfo),
                IEnumerable<string> features = null)
                : base(name, displayName, description, sourcePositionInfo)
            {
                // Only codebehind is checked here. Read reports a missing or empty codebehind
                // itself and returns null, so Read never passes an empty one.
                ArgumentCheck.NotNullOrEmpty(codebehind, "codebehind");
                _methodName = methodName;
                _codebehind = codebehind;
                _preserveRefs = preserveRefs;
                _accessControl = accessControl;
                // A verb without an arguments element gets an empty argument list, so the outer
                // Arguments property always has a record to wrap.
                _arguments = arguments ?? new DynamicVerbArguments.Internal(Enumerable.Empty<DynamicVerbArgument.Internal>());
                _returnType = returnType;
                _obsolescenceReason = obsolescenceReason;
                _isInternal = isInternal;
                _features = features;
            }

            #endregion

            #region Properties

            private readonly string _methodName;
            private readonly string _codebehind;
            private readonly bool _preserveRefs;
            private readonly string _returnType;

            private readonly AccessControl.Internal _accessControl;
            private readonly DynamicVerbArguments.Internal _arguments;
            private readonly string _obsolescenceReason;
            private readonly bool _isInternal;
            private readonly IEnumerable<string> _features;

            public AccessControl.Internal AccessControl
            {
                get { return _accessControl; }
            }

            public string Codebehind
            {
                get { return _codebehind; }
            }

            public string MethodName
            {
                get { return _methodName; }
            }

            public bool PreserveRefs
            {
                get { return _preserveRefs; }
            }

            public string ReturnType
            {
                get { return _returnType; }
            }

            public DynamicVerbArguments.Internal Arguments
            {
                get { return _arguments; }
            }

            /// <summary>
            /// Any non-null reason counts as obsolete, including an empty one.
            /// </summary>
            public bool IsObsolete { get { return _obsolescenceReason != null; } }

            public string ObsolescenceReason { get { return _obsolescenceReason; } }

            public bool IsInternal { get { return _isInternal; } }

            public IEnumerable<string> Features { get { return _features; } }

            #endregion

            #region Functions

            internal override EntityVerb GetOuterSchemaElement(SchemaElement parent)
            {
                return new EntityVerb(parent, this);
            }

            internal static Internal Read(ParserContext context, XElement element, bool isParentInternal, IEnumerable<string> parentFeatures)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                // ReSharper disable once PossibleNullReferenceException
                element.Verify("verb");
                var name = element.ExplicitAttribute("name");
                // An empty name is reported but parsing goes on. Only a missing attribute, after
                // the same error, ends the read with null.
                if (string.IsNullOrEmpty(name))
                {
                    context.AddError(ErrorCode.InvalidName, SchemaErrorSeverity.Error, element, Errors.MissingAttribute("name", element.Name.LocalName));
                }
                if (name == null)
                {
                    return null;
                }
                var methodName = element.ExplicitAttribute("method");
                var codebehind = element.ExplicitAttribute("codebehind");
                // Unlike the name, an empty codebehind is rejected as well, matching the
                // constructor's non-empty requirement.
                if (String.IsNullOrEmpty(codebehind))
                {
                    context.AddError(ErrorCode.InvalidName, SchemaErrorSeverity.Error, element, Errors.MissingAttribute("codebehind", element.Name.LocalName));
                    return null;
                }
                // Display name and description default to empty strings. The returnType and
                // obsolete values read by string cast below stay null when absent.
                var displayName = element.Attribute("displayName", String.Empty);
                var description = element.Attribute("description", String.Empty);
                // Read raw so the test below can tell a missing or empty attribute from one with a
                // value.
                var preserverefs = (string)element.Attribute("preserverefs");
                // This is false only when "preserverefs" is "False" in any case. A missing or empty
                // value gives true, as for verbs the factory builds, and so does any other value.
                var preserverefsBool = (String.IsNullOrEmpty(preserverefs) || !preserverefs.Equals("False", StringComparison.OrdinalIgnoreCase));
                var accesscontrol = SchemaModel.AccessControl.Internal.Read(context, element.GetElement("accessControl"));
                var argsElement = element.GetElement("arguments");
                // A missing arguments element leaves args null, which the constructor turns into
                // an empty list.
                var args = argsElement != null ? DynamicVerbArguments.Internal.Read(context, argsElement) : null;
                var returnType = (string)element.Attribute("returnType");
                var obsolescenceReason = (string)element.Attribute("obsolete");
                // A verb is internal when it says so or when its parent is, so it cannot undo an
                // internal parent.
                var isInternal = element.GetBool("internal") || isParentInternal;
                // The parent's features, this element's own split list and a text naming the
                // element all go to SelectFeatures together.
                var features = Utils.SelectFeatures(parentFeatures,
                    Utils.SplitFeatures(element.Attribute("features", string.Empty)),
                    $"XML element {element}");

                return new Internal(name, methodName, codebehind, preserverefsBool, accesscontrol, displayName, description, args, returnType, obsolescenceReason, isInternal, new SourcePositionInfo(element), features);
            }

            #endregion
        }

        #endregion

        #region Constructor

        internal EntityVerb(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        #endregion

        #region Properties

        public string CodeBehind
        {
            get { return InternalEntityVerb.Codebehind; }
        }

        public string MethodName
        {
            get { return InternalEntityVerb.MethodName; }
        }

        public bool PreserveRefs
        {
            get { return InternalEntityVerb.PreserveRefs; }
        }

        public string ReturnType
        {
            get { return InternalEntityVerb.ReturnType; }
        }

        /// <summary>
        /// Cache for the AccessControl wrapper. It stays null until the first read.
        /// </summary>
        private AccessControl _localAccessControl;
        IAccessControl IEntityVerb.AccessControl
        {
            get { return AccessControl; }
        }

        /// <summary>
        /// Cache for the Arguments wrapper. It stays null until the first read.
        /// </summary>
        private DynamicVerbArguments _arguments;
        IDynamicVerbArguments IEntityVerb.Arguments
        {
            get { return Arguments; }
        }

        public bool IsObsolete { get { return InternalEntityVerb.IsObsolete; } }

        public string ObsolescenceReason { get { return InternalEntityVerb.ObsolescenceReason; } }

        public bool IsInternal { get { return InternalEntityVerb.IsInternal; } }

        public IEnumerable<string> Features { get { return InternalEntityVerb.Features; } }

        public DynamicVerbArguments Arguments
        {
            get
            {
                // Created on first access with this verb as parent and reused afterwards, so
                // repeated reads return one instance.
                if (_arguments == null)
                {
                    _arguments = InternalEntityVerb.Arguments.GetOuterSchemaElement(this);
                }
                return _arguments;
            }
        }

        public AccessControl AccessControl
        {
            get
            {
                if (_localAccessControl == null)
                {
                    // Same lazy pattern as Arguments, with the wrapper parented to this verb.
                    _localAccessControl = InternalEntityVerb.AccessControl.GetOuterSchemaElement(this);
                }
                return _localAccessControl;
            }
        }

        internal Internal InternalEntityVerb
        {
            get { return (Internal)InternalElement; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Double dispatch: the visitor's overload for EntityVerb runs with this instance.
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
