/*
 * Reports whether updates are restricted to hotfixes, combining a configured option with a stored
 * update mode.
 */
using ValteMex.Administration.Common;
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.UpdatePathResolver
{
    public class HfModeProvider : IHfModeProvider
    {
        private readonly IOptions options;
        private readonly IUpdateModeStore updateModeStore;

        public HfModeProvider(IOptions options, IUpdateModeStore updateModeStore)
        {
            Require.NotNull(options, nameof(options));
            Require.NotNull(updateModeStore, nameof(updateModeStore));

            this.options = options;
            this.updateModeStore = updateModeStore;
        }

        /// <summary>
        /// Either source alone turns hotfix mode on, and the value is re-read on every access.
        /// </summary>
        public bool IsHotFixMode => options.HfMode || updateModeStore.IsHotfixOnly;
    }
}
