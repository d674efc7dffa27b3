using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Includes the schema elements associated with defining an <see cref="AccessControlRule"/> for an entity/property/collection.
    /// </summary>
    [DebuggerDisplay("AllowRuleCount = {AllowRuleCount}")]
    internal class AccessControl : SchemaElement, IAccessControl
    {
        /// <summary>
        /// Built on first read of AllowRules and cached, so every read returns the same rule
        /// objects.
        /// </summary>
        private AccessControlRule[] _rules;

        internal AccessControl(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Gets a value indicating whether this instance is enabled.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled
        {
            // A missing access control element gives a disabled instance. In that case
            // AllowRuleCount and AllowRules throw InvalidOperationException, so check IsEnabled
            // first.
            get { return InternalAccessControlElement.Enabled; }
        }

        /// <summary>
        /// Gets the number of allow rules in this instance.
        /// </summary>
        /// <value>The allow allow count.</value>
        public int AllowRuleCount
        {
            get { return InternalAccessControlElement.AllowRuleCount; }
        }

        /// <summary>
        /// Returns the <see cref="AccessControlRule"/>s describing which
        /// values the entity can take.
        /// </summary>
        /// <value>
        /// The set of <see cref="AccessControlRule"/>s.
        /// </value>
        IEnumerable<IAccessControlRule> IAccessControl.AllowRules => AllowRules;

        /// <summary>
        /// Returns the <see cref="AccessControlRule"/>s describing which
        /// values the entity can take.
        /// </summary>
        /// <value>
        /// The set of <see cref="AccessControlRule"/>s.
        /// </value>
        public IEnumerable<AccessControlRule> AllowRules
            => _rules ?? (_rules = InternalAccessControlElement.AllowRules?
                                            .Select(r => r.GetOuterSchemaElement(this))
                                            .ToArray());

        /// <summary>
        /// The base class resolves first. A disabled instance returns early because reading
        /// AllowRules on it would throw.
        /// </summary>
        internal override void Resolve(ResolveContext context)
        {
            base.Resolve(context);
            if (!IsEnabled)
            {
                return;
            }

            foreach (var rule in AllowRules)
            {
                rule.Resolve(context);
            }
        }


        internal Internal InternalAccessControlElement => (Internal) InternalElement;

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor.Visit(AccessControl)"/> on the passed visitor.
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

        /// <remarks>
        /// Implementation note: Internal access control does not need to hold backwards reference to
        /// <see cref="AccessControlRule"/> because the new instance of the public rule objects is not created
        /// every time on the getter of the access control.
        /// </remarks>
        internal class Internal : SchemaElement.Internal<AccessControl>
        {
            /// <summary>
            /// Left null when the instance is built through the disabled-only constructor;
            /// CheckIfDisabled guards every read of it.
            /// </summary>
            private readonly SchemaElementListInternal<AccessControlRule.Internal> _allowRules;
            private readonly bool _enabled;

            internal Internal (bool enabled)
            {
                _enabled = enabled;
            }

            /// <summary>
            /// Only a rule list makes an enabled instance, and an empty list is still enabled.
            /// </summary>
            internal Internal (IEnumerable<AccessControlRule.Internal> rules) : this(true)
            {
                ArgumentCheck.NotNull(rules, "rules");
                _allowRules = new SchemaElementListInternal<AccessControlRule.Internal>(rules);
            }

            /// <summary>
            /// Gets the number of allow rules in this instance.
            /// </summary>
            /// <value>The allow allow count.</value>
            public int AllowRuleCount
            {
                get
                {
                    CheckIfDisabled();
                    return _allowRules.Count;
                }
            }

            public SchemaElementListInternal<AccessControlRule.Internal> AllowRules
            {
                get
                {
                    CheckIfDisabled();
                    return _allowRules;
                }
            }

            public bool Enabled
            {
                get { return _enabled; }
            }

            private void CheckIfDisabled()
            {
                if (Enabled)
                {
                    return;
                }

                throw new InvalidOperationException("The access control descriptor is not enabled.");
            }

            internal override AccessControl GetOuterSchemaElement(SchemaElement parent) => new AccessControl(parent, this);

            internal static Internal Read(ParserContext context, XElement element)
            {
                // A missing element means no access control at all, not an error, so a disabled
                // instance is returned.
                if (element == null)
                {
                    return new Internal(enabled: false);
                }

                // The Select is lazy. Rules are read, and their errors reported, only when the
                // list wrapper enumerates the sequence. A rule that failed to read is left
                // out.
                var rules = element.GetElements("allow")
                                .Select(e => AccessControlRule.Internal.Read(context, e))
                                .Where(r => r != null);
                return new Internal(rules);
            }
        }
    }
}
