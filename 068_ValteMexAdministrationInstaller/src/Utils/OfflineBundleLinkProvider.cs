/*
 * Holds the standard and evaluation offline bundle links passed in at construction and returns one
 * of them on each call, chosen by options.IsEval.
 */
using ValteMex.Administration.Common.Options;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Installer.Utils
{
    internal class OfflineBundleLinkProvider : IOfflineBundleLinkProvider
    {
        private readonly IOptions options;
        private readonly string offlineBundleLink;
        private readonly string offlineBundleLinkEval;

        public OfflineBundleLinkProvider(IOptions options,
                                         string offlineBundleLink,
                                         string offlineBundleLinkEval)
        {
            Require.NotNull(options, "options");
            Require.NotEmpty(offlineBundleLink, "offlineBundleLink");
            Require.NotEmpty(offlineBundleLinkEval, "offlineBundleLinkEval");

            this.options = options;
            this.offlineBundleLink = offlineBundleLink;
            this.offlineBundleLinkEval = offlineBundleLinkEval;
        }

        public string GetLink()
        {
            // IsEval is read on every call instead of being stored, so the returned link follows
            // the current options value.
            if (!options.IsEval)
            {
                return offlineBundleLink;
            }

            return offlineBundleLinkEval;
        }
    }
}
