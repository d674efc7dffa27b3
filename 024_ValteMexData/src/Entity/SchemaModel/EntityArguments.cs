using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Entity.SchemaModel
{
    /// <summary>
    /// Arguments of the entity verb.
    /// </summary>
    internal class EntityArguments : SchemaElement, IEntityArguments
    {
        /// <summary>
        /// Built on first access and cached; it stays null while there are no arguments.
        /// </summary>
        private ISchemaElementLookup<EntityArgument> _arguments;

        public EntityArguments(SchemaElement parent, Internal internalElement)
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
        ISchemaElementLookup<IEntityArgument> IEntityArguments.Arguments => Arguments;

        /// <summary>
        /// Gets the list of all parameters.
        /// </summary>
        /// <value>The arguments.</value>
        public ISchemaElementLookup<EntityArgument> Arguments
            => _arguments ?? (_arguments = Count == 0
                ? null
                : new SchemaElementDictionary<EntityArgument>(
                        InternalArgumentsElement.Arguments
                            .Select(a => a.GetOuterSchemaElement(this)))
                );

        internal Internal InternalArgumentsElement => (Internal) InternalElement;

        IEnumerator<IEntityArgument> IEnumerable<IEntityArgument>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Provides an enumerator that goes through all the elements in <see cref="Arguments "/> collection.
        /// </summary>
        /// <returns>
        /// Enumerator.
        /// </returns>
        public IEnumerator<EntityArgument> GetEnumerator()
        {
            // This guard is needed because Arguments is null when Count is 0; enumerating it
            // without the guard would throw.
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
        /// Calls <see cref="SchemaElementVisitor.Visit(EntityArguments)"/> on the passed visitor.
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

        internal class Internal : SchemaElement.Internal<EntityArguments>
        {
            private readonly SchemaElementListInternal<EntityArgument.Internal> _arguments;

            /// <summary>
            /// Makes an instance with no arguments; _arguments stays null and ArgumentCount reports
            /// 0.
            /// </summary>
            internal Internal()
            {
            }

            internal Internal(IEnumerable<EntityArgument.Internal> arguments)
            {
                _arguments = new SchemaElementListInternal<EntityArgument.Internal>(arguments);
            }

            public int ArgumentCount
            {
                get { return (_arguments == null) ? 0 : _arguments.Count; }
            }

            public SchemaElementListInternal<EntityArgument.Internal> Arguments => _arguments;

            internal override EntityArguments GetOuterSchemaElement(SchemaElement parent) => new EntityArguments(parent, this);

            internal static Internal Read(ParserContext context, XElement element)
            {
                ArgumentCheck.NotNull(context, "context");
                ArgumentCheck.NotNull(element, "element");

                element.Verify("arguments");
                // The Select is lazy, and each argument is read only when the list wrapper
                // enumerates the sequence.
                var arguments = element.GetElements("argument")
                                    .Select(a => EntityArgument.Internal.Read(context, a));

                return new Internal(arguments);
            }
        }
    }
}
