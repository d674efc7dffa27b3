/*
 * Typed value holder with nullable date and numeric slots plus text and byte-array slots.
 */
using System;

namespace ValteMex.Orion.LogMgmt.Contract.Models
{
    public interface IFieldValue
    {
        DateTime? DateValue { get; set; }
        double? NumericValue { get; set; }

        string TextValue { get; set; }
        byte[] ByteArray { get; set; }
    }
}
