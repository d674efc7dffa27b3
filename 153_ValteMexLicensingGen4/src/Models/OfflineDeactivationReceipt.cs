namespace ValteMex.Licensing.Gen4.Models
{
    public class OfflineDeactivationReceipt
    {
        public string ActivationKey { get; set; }

        public string ReceiptId { get; set; }

        public ulong Ihpk { get; set; }
    }
}
