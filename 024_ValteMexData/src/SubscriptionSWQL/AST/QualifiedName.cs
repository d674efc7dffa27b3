using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ValteMex.Data.SubscriptionSWQL.AST
{
    /// <summary>
    /// An expression that represents a name qualified by another name.
    /// </summary>
    /// <remarks>
    /// For example, for the expression <code>a.b.c</code>:
    /// <list type="bullet">
    ///   <item>
    ///     <term><code>a.b.c</code></term>
    ///     <description><c>Prefix</c> is <code>a.b</code> and <c>Name</c> is <code>c</code></description>
    ///   </item>
    ///   <item>
    ///     <term><code>a.b</code></term>
    ///     <description><c>Prefix</c> is <code>a</code> and <c>Name</c> is <code>b</code></description>
    ///   </item>
    ///   <item>
    ///     <term><code>a</code></term>
    ///     <description><c>Prefix</c> is <code>null</code> and <c>Name</c> is <code>a</code></description>
    ///   </item>
    /// </list>
    /// </remarks>
    public class QualifiedName : Expression
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedName"/> class.
        /// </summary>
        /// <param name="prefix">The prefix.</param>
        /// <param name="name">The name.</param>
        public QualifiedName(QualifiedName prefix, string name)
        {
            // A null prefix is allowed and means the name is not qualified.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Prefix = prefix;
            this.Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedName"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public QualifiedName(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            this.Name = name;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedName"/> class.
        /// </summary>
        /// <param name="names">The names.</param>
        /// <remarks>
        /// For example, if <paramref name="names"/> is { <code>"a"</code>, <code>"b"</code>, <code>"c"</code> }, the resulting qualified name
        /// is <code>a.b.c</code>.
        /// </remarks>
        public QualifiedName(params string[] names)
        {
            // Each call builds a new chain of prefixes; for example, { "a", "b", "c" } gives
            // prefix a.b, whose own prefix is a, and name c.
            if (names == null)
            {
                throw new ArgumentNullException("names");
            }

            // An empty array has no last name to use, so it is rejected.
            if (names.Length == 0)
            {
                throw new ArgumentOutOfRangeException("names");
            }

            QualifiedName prefix = null;

            // We iterate through the names until we hit the last name
            // because we cannot use the last name for the prefix method.
            var lastIndex = names.Length - 1;
            for (int i = 0; i < lastIndex; i++)
            {
                prefix = new QualifiedName(prefix, names[i]);
            }

            this.Prefix = prefix;
            this.Name = names[lastIndex];
        }

        /// <summary>
        /// Gets the prefix.
        /// </summary>
        /// <value>The prefix.</value>
        public QualifiedName Prefix { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the full name.
        /// </summary>
        /// <value>The full name.</value>
        public string FullName
        {
            get
            {
                // Components run from outermost to innermost, so a.b.c joins to "a.b.c".
                return string.Join(".", this.Components);
            }
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <value>The components.</value>
        public IEnumerable<string> Components
        {
            get
            {
                // Recursion over the prefix chain yields the outermost name first.
                if (this.Prefix != null)
                {
                    foreach (string component in this.Prefix.Components)
                    {
                        yield return component;
                    }
                }

                yield return this.Name;
            }
        }

        /// <summary>
        /// Gets the levels of qualification.
        /// </summary>
        /// <remarks>
        /// For example, the name <code>foo.bar.car</code> is qualified at two levels, i.e. by
        /// <code>foo</code> and <code>foo.bar</code>, therefore its <c>Levels</c> should have value
        /// of 2.
        /// </remarks>
        /// <value>The levels.</value>
        public int Levels
        {
            get
            {
                // Levels counts the prefixes in the chain; for example, a.b.c gives 2.
                if (this.Prefix == null)
                {
                    return 0;
                }

                return this.Prefix.Levels + 1;
            }
        }

        [DebuggerHidden]
        public override void Accept(ExpressionVisitor expressionVisitor)
        {
            expressionVisitor.Visit(this);
        }

        [DebuggerHidden]
        public override T Accept<T>(ExpressionVisitor<T> expressionVisitor)
        {
            return expressionVisitor.Visit(this);
        }
    }
}
