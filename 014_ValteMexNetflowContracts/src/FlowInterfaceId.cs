/*
 * Defines sentinel interface IDs; only positive IDs count as valid, so 0 and both negative
 * not-available markers are invalid.
 */
namespace ValteMex.Netflow.Contracts
{
    public class FlowInterfaceId
    {
        public const int NotAvailableTx = -2;
        public const int NotAvailableRx = -1;
        public const int NoInterface = 0;

        public static bool IsValid(int interfaceId)
        {
            return interfaceId > 0;
        }
    }
}
