/*
 * Reports whether federation is enabled. When featureManagerMock is set, it answers directly.
 * Otherwise the code asks a FeatureManager that is created on first use, and any exception there
 * is logged and read as disabled.
 */
using System;
using ValteMex.Common.Threading;
using ValteMex.Logging;

namespace ValteMex.Orion.Core.Common.Swis
{
    public static class SwisFederationInfo
    {
        /// <summary>
        /// When non-null, this takes precedence, and FeatureManager is never created.
        /// </summary>
        internal static IFeatureManager featureManagerMock;

        public static bool IsFederationEnabled
        {
            get
            {
                if (featureManagerMock != null) return featureManagerMock.IsFederationEnabled;
                try
                {
                    return featureManager.Value.IsFederationEnabled;
                }
                catch (Exception ex)
                {
                    log.Error("Unable to get IsFederationEnabled from feature manager", ex);
                    return false;
                }
            }
        }

        private static readonly Log log = new Log();
        private static readonly LazyWithoutExceptionCache<IFeatureManager> featureManager =
            new LazyWithoutExceptionCache<IFeatureManager>(() => new FeatureManager());
    }
}
