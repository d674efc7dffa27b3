/*
 * Holds the current update mode, exposes it as two flags, and on a real change refreshes
 * everything and raises UpdateModeChanged.
 */
using System;

using ValteMex.Administration.Common.Refresh;
using ValteMex.Administration.Contract.ObjectModel;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class UpdateModeStore : IUpdateModeStore
    {
        private readonly IRefreshService refreshService;

        /// <summary>
        /// In this initial mode both IsInstallOnly and IsHotfixOnly are false.
        /// </summary>
        private UpdateMode updateMode = UpdateMode.InstallAndUpgrade;

        #region Constructor

        public UpdateModeStore(IRefreshService refreshService)
        {
            Require.NotNull(refreshService, nameof(refreshService));

            this.refreshService = refreshService;
        }

        #endregion

        #region IUpdateModeStore

        public event EventHandler UpdateModeChanged;

        public bool IsInstallOnly => this.updateMode == UpdateMode.InstallOnly;

        public bool IsHotfixOnly => this.updateMode == UpdateMode.HotfixOnly;

        /// <summary>
        /// The new mode is stored before refreshing so refresh and event handlers see it; setting
        /// the same mode again triggers neither the refresh nor the event.
        /// </summary>
        public void SetUpdateMode(UpdateMode mode)
        {
            var oldMode = this.updateMode;
            this.updateMode = mode;
            if (oldMode != mode)
            {
                this.refreshService.Refresh(RefreshType.All);
                this.UpdateModeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
