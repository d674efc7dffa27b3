/*
 * Declares the WCF contract for editing web menu bars. An item can be added to a named menu bar,
 * or found by its link and renamed, moved or deleted. Every operation except the add uses the link
 * as its lookup key, so MenuItemExists can check a link before the other calls act on it.
 */
using ValteMex.Orion.Core.Common.Models;
using ValteMex.Orion.Core.Common.Proxy.Audit;
using ValteMex.Orion.Core.Common.Proxy.Hubble;
using ValteMex.Orion.Core.Common.Proxy.I18N;
using System.ServiceModel;

namespace ValteMex.Orion.Core.Common.BusinessLayer
{
    [ServiceContract(Name = "CoreBusinessLayerWebAdmin", Namespace = "http://schemas.valtemex.com/2008/Core")]
    [Audit]
    [Hubble]
    [I18N]
    public interface ICoreBusinessLayerWebAdmin
    {
        [OperationContract(Name = "AddNewWebMenuItemToMenubar")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void AddNewWebMenuItemToMenubar(WebMenuItem item, string menubarName);

        [OperationContract(Name = "DeleteWebMenuItemByLink")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void DeleteWebMenuItemByLink(string link);

        /// <summary>
        /// The link identifying the item comes last, after the new name, description and menu bar
        /// values.
        /// </summary>
        [OperationContract(Name = "RenameWebMenuItemByLink")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        void RenameWebMenuItemByLink(string newName, string newDescription, string newMenuBar, string link);

        [OperationContract(Name = "MenuItemExists")]
        [NetDataContractFormat]
        [FaultContract(typeof(CoreFaultContract))]
        bool MenuItemExists(string link);
    }
}
