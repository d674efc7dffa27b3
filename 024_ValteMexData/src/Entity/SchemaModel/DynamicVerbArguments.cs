using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Arguments of the dynamic verb.
    /// </summary>
    internal class DynamicVerbArguments : SchemaElement, IDynamicVerbArguments
    {
        /// <summary>
        /// Built on first access and cached, so every read returns the same argument objects.
        /// </summary>
        private ISchemaElementLookup<DynamicVerbArgument> _arguments;

        public DynamicVerbArguments(SchemaElement parent, Internal internalElement)
            : base(parent, internalElement)
        {
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count => InternalArgumentsElement.ArgumentCount;

        /// <summary>
        /// Gets the list of all parameters.
        /// </summary>
        /// <value>The arguments.</value>
        ISchemaElementLookup<IDynamicVerbArgument> IDynamicVerbArguments.Arguments => Arguments;

        /// <summary>
        /// Gets the list of all parameters.
        /// </summary>
        /// <value>The arguments.</value>
        public ISchemaElementLookup<DynamicVerbArgument> Arguments
            => _arguments ?? (_arguments = new SchemaElementDictionary<DynamicVerbArgument>(
                InternalArgumentsElement.Arguments.Select(
                    a => a.GetOuterSchemaElement(this))));


        internal Internal InternalArgumentsElement => (Internal) InternalElement;

        IEnumerator<IDynamicVerbArgument> IEnumerable<IDynamicVerbArgument>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Provides an enumerator that goes through all the elements in <see cref="Arguments "/> collection.
        /// </summary>
        /// <returns>
        /// Enumerator.
        /// </returns>
        public IEnumerator<DynamicVerbArgument> GetEnumerator()
        {
            // The Count guard skips building the lookup when there are no arguments.
            if (Count > 0)
            {
                foreach (var item in Arguments)
                {
                    yield return item;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor.Visit(DynamicVerbArguments)"/> on the passed visitor.
        ///</summary>
        ///<param name="visitor">The visitor to call.</param>
        ///<exception cref="System.ArgumentNullException">The input visitor is a null reference.</exception>
        internal override void Accept(SchemaElementVisitor visitor)
        {
            visitor.Visit(this);
        }

        ///<summary>
        /// Calls <see cref="SchemaElementVisitor{TResult}.Visit(SchemaElement)"/> on the passed visitor.
        ///</summary>
        ///<param name="visitor">The visitor to call.</param>
        ///<exception cref="System.ArgumentNullException">The input visitor is a null reference.</exception>
        internal override TResult Accept<TResult>(SchemaElementVisitor<TResult> visitor)
        {
            return visitor.Visit(this);
        }

        internal class Internal : SchemaElement.Internal<DynamicVerbArguments>
        {
            internal Internal(IEnumerable<DynamicVerbArgument.Internal> arguments)
            {
                // The sequence comes lazily from Read, so argument errors are reported when the
                // list wrapper enumerates it. Arguments that failed to read come through as null.
                Arguments = new SchemaElementListInternal<DynamicVerbArgument.Internal>(arguments);
            }

            public int ArgumentCount
            {
                // Arguments is always set by the only constructor, so the null branch only guards
                // against a null list.
                get { return (Arguments == null) ? 0 : Arguments.Count; }
            }

            public SchemaElementListInternal<DynamicVerbArgument.Internal> Arguments { get; }

            internal override DynamicVerbArguments GetOuterSchemaElement(SchemaElement parent) => new DynamicVerbArguments(parent, this);

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("arguments");
                // The Select is lazy, and each argument is read only when the list wrapper
                // enumerates the sequence.
                var arguments = element.GetElements("argument").Select(a => DynamicVerbArgument.Internal.Read(context, a));
                return new Internal(arguments);
            }
        }
    }
}
