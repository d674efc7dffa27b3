/*
 * Return clause that produces XML in the chosen XmlReturnFormat.
 */
namespace ValteMex.Data.SWQL
{
    public interface IXmlReturnClause : IReturnClause
    {
        XmlReturnFormat Format { get; }
    }
}
