using System;
using System.IO;

namespace ValteMex.Data.SWQL.AST
{
    /// <summary>
    /// Models a RETURN XML clause that carries one XmlReturnFormat value. The format is fixed at
    /// construction. Equality and hashing combine the base parts with the format, and both Accept
    /// overloads reject a null visitor before dispatching. WriteTo writes the format back after the
    /// keywords.
    /// </summary>
    internal class XmlReturnClause : ReturnClause, IXmlReturnClause
    {
        private readonly XmlReturnFormat format;

        public XmlReturnClause(XmlReturnFormat format)
            : base(ExpressionKind.ReturnXml)
        {
            this.format = format;
        }

        public XmlReturnFormat Format => format;

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            var that = obj as XmlReturnClause;
            if (that == null)
                return false;

            return base.Equals(that) && format == that.format;
        }

        public override int GetHashCode()
        {
            // Multiplying the base hash by 397 before the XOR spreads it out before the format's
            // hash is mixed in.
            return base.GetHashCode() * 397 ^ format.GetHashCode();
        }

        public override void Accept(ISwqlExpressionVisitor visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");

            visitor.Visit(this);
        }

        public override T Accept<T>(ISwqlExpressionVisitorOfT<T> visitor)
        {
            if (visitor == null)
                throw new ArgumentNullException("visitor");

            return visitor.Visit(this);
        }

        public override void WriteTo(TextWriter writer)
        {
            // The enum value is written through the format string, so its name appears, followed
            // by a trailing space.
            writer.Write("RETURN XML {0} ", format);
        }
    }
}
