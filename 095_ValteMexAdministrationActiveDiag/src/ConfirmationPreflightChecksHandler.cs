/*
 * Stores the user's answers to preflight confirmation prompts and reports them. For each
 * confirmation in order, the answer is written as a DWord value named by the confirmation id under
 * the installer registry key. It is then sent as an OIP event named by the confirmation prefix
 * plus the id, and logged. An exception on one item stops the loop, so earlier items stay stored
 * and later ones are not.
 */
using System;
using Microsoft.Win32;
using ValteMex.Administration.Common.OIP;
using ValteMex.Administration.Contract.Logger;
using ValteMex.Administration.Contract.Utils;
using ValteMex.Administration.Utils.Registry;

namespace ValteMex.Administration.ActiveDiagnosticsManager
{
    public class ConfirmationPreflightChecksHandler: IConfirmationPreflightChecksHandler
    {
        private readonly IRegistryProvider registryProvider;
        private readonly IOipHandler oipHandler;
        private readonly ILogger logger;

        public ConfirmationPreflightChecksHandler(IRegistryProvider registryProvider, Func<Type, ILogger> logFactory, IOipHandler oipHandler)
        {
            Require.NotNull(registryProvider, nameof(registryProvider));
            Require.NotNull(logFactory, nameof(logFactory));
            Require.NotNull(oipHandler, nameof(oipHandler));

            this.registryProvider = registryProvider;
            this.oipHandler = oipHandler;
            logger = logFactory(GetType());
        }

        /// <summary>
        /// A null array throws at the foreach; an empty one writes nothing.
        /// </summary>
        public void SaveAnswers(PreflightCheckConfirmation[] confirmations)
        {
            foreach (var confirmation in confirmations)
            {
                registryProvider.SetValue("ValteMex\\Installer", confirmation.ConfirmationId, confirmation.SelectedAnswer, RegistryValueKind.DWord);
                oipHandler.SendEvent(OipStrings.PreflightCheckConfirmation + confirmation.ConfirmationId, confirmation.SelectedAnswer.ToString(), true, false);
                logger.Info($"Answer from '{confirmation.ConfirmationId}' preflight check: {confirmation.SelectedAnswer}");
            }
        }
    }
}
