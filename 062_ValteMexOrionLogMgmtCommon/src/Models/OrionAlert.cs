/*
 * Plain data holder pairing an alert's numeric id, reference Guid and name.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Common.Models
{
    public class OrionAlert
    {
        public int AlertId { get; set; }
        public Guid AlertRefId { get; set; }
        public string Name { get; set; }
    }
}
