/*
 * Internal contract that combines a source XML document with a target document.
 */
using System.Xml;

namespace ValteMex.NTM.Common.UpdateScheme
{
    internal interface IXmlMerger
    {
        XmlDocument Merge(XmlDocument sourceDoc, XmlDocument targetDoc);
    }
}
