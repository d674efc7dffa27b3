using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.NPM.Common.Models
{
    /// <summary>
    /// The custom (universal device) pollers assigned to a node, interface or volume, by their
    /// CustomPollerID.
    /// </summary>
    [Serializable]
    [CollectionDataContract(Name = "CustomPollers", Namespace = "http://schemas.valtemex.com/2008/Core", ItemName = "CustomPollerID")]
    public class CustomPollers : List<Guid>
    {
    }
}
