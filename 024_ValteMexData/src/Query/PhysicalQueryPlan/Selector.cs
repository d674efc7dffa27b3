/*
 * Immutable pairing of an output name with the expression that computes it, plus its type
 * information and XML path. It is built either directly or from a VarRef, whose full name, type
 * information and XML path it copies.
 */
using System.Diagnostics;
using ValteMex.Data.Query.Expressions;
using ValteMex.Data.Query.LogicalQueryPlan;
using ValteMex.Data.SWQL;
using ValteMex.Data.Utility;

namespace ValteMex.Data.Query.PhysicalQueryPlan
{
    /// <summary>
    /// The debugger shows the expression followed by the name in parentheses without quotes.
    /// </summary>
    [DebuggerDisplay("{expression} ({name, nq})")]
    internal sealed class Selector
    {
        private readonly string name;
        private readonly XmlPath xmlPath;

        private readonly Expression expression;
        private readonly TypeInformation typeInformation;

        internal Selector(VarRef varRef, Expression expression)
            : this(varRef.FullName, expression, varRef.TypeInformation, varRef.XmlPath)
        {
        }

        internal Selector(string name, Expression expression, TypeInformation typeInformation, XmlPath xmlPath)
        {
            // Only name and expression are validated here; type information and path are not
            // checked.
            ArgumentCheck.NotNullOrEmpty(name, nameof(name));
            ArgumentCheck.NotNull(expression, nameof(expression));

            this.name = name;
            this.expression = expression;
            this.typeInformation = typeInformation;
            this.xmlPath = xmlPath;
        }

        internal string Name
        {
            get { return name; }
        }

        internal Expression Expression
        {
            get { return expression; }
        }

        internal XmlPath XmlPath
        {
            get { return xmlPath; }
        }

        internal TypeInformation TypeInformation
        {
            get { return typeInformation; }
        }
    }
}
