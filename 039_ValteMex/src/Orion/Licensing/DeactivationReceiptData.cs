/*
 * Plain record of one deactivation receipt, as the repository writes it to and reads it from SQL.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ValteMex.Orion.Licensing
{
    [ExcludeFromCodeCoverage]
    public class DeactivationReceiptData
    {
        public Guid Id { get; set; }

        public string Data { get; set; }

        public DateTime CreatedOnUtc { get; set; }
    }
}
