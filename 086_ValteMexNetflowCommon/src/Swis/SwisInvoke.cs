using System.Xml;

namespace ValteMex.Netflow.Common.Swis
{
    /// <summary>
    /// Invokes a verb on SWIS.
    /// </summary>
    public delegate XmlElement SwisInvoke(string entity, string verb, params XmlElement[] parameters);
}
