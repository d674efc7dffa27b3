/*
 * Supplies the upgrade steps as a sequence, with the close and logging operations obtained
 * separately.
 */
using System.Collections.Generic;

namespace ValteMex.Administration.Installer.Silent.CentralizedUpgrade
{
    public interface ISlientCentralizedUpgradeOperationFactory
    {
        IEnumerable<IOperation> GetOperations();
        IOperation GetCloseOperation();
        IOperation GetLogOperation();
    }
}
