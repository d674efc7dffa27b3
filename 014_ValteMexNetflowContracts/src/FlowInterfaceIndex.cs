/*
 * Defines interface-index markers; any index other than -1 counts as present, including 0, which
 * is marked possibly invalid.
 */
namespace ValteMex.Netflow.Contracts
{
    public class FlowInterfaceIndex
    {
        public const int NotPresent = -1;
        public const int PossiblyInvalid = 0;

        public static bool IsPresent(int interfaceIndex)
        {
            return interfaceIndex != NotPresent;
        }
    }
}
