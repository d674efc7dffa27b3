/*
 * Declares a fault contract type that adds no members to CoreFaultContract.
 */
using ValteMex.Orion.Core.Common;

namespace ValteMex.Orion.LogMgmt.Contract
{
    public class LogMgmtFaultContract : CoreFaultContract
    {
    }
}
