/*
 * A named action that is applied to a target XML document.
 */
using System.Xml;

namespace ValteMex.NTM.Common.UpdateScheme
{
    public interface IXmlUpdateAction
    {
        string Name { get; }

        void Update(XmlDocument target);
    }
}
