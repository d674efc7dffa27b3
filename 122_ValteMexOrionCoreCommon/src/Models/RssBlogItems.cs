/*
 * Maps an RSS document for XML deserialization, collecting each item element under channel into
 * ItemList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [XmlRoot("rss")]
    public class RssBlogItems
    {

        [XmlArray("channel")]
        [XmlArrayItem("item")]
        public List<RssBlogItem> ItemList;    
    }  
}
