/*
 * Base for expressions that name a schema object; the constructor rejects a null QualifiedName, so
 * derived nodes such as PropertyExpression always carry a name.
 */
using System;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    public abstract class SchemaObjectExpression : Expression
    {
        protected SchemaObjectExpression(QualifiedName name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public QualifiedName Name { get; private set; }
    }
}
