/*
 * Exposes framework switches over a license service container. AllowBackgroundSync resolves
 * IBackgroundUpdateManager again on every access. Reading it asks whether a worker runs for this
 * container's primary store, and setting it starts or stops that worker.
 */
using ValteMex.Licensing.Gen4.Interfaces;
using ValteMex.Licensing.Gen4.Store;

namespace ValteMex.Licensing.Gen4.Management
{
    internal class FrameworkManagement : IFrameworkManagement
    {
        private readonly ILicenseServices _wrapper;

        public bool AllowBackgroundSync
        {
            get => _wrapper.GetService<IBackgroundUpdateManager>().IsRunning(_wrapper);
            set
            {
                var manager = _wrapper.GetService<IBackgroundUpdateManager>();
                if (value)
                    manager.Start(_wrapper);
                else
                    manager.Stop(_wrapper);
            }
        }

        public FrameworkManagement(ILicenseServices wrapper)
        {
            _wrapper = wrapper;
        }

        public void AddSiteIdentifier(string identifier)
        {
            // When there is no store or no internal settings, the identifier is silently dropped.
            var internalSettings = _wrapper.GetService<ILicenseStore>()?.PrimaryStore?.InternalSettings;
            if (internalSettings != null)
                internalSettings.SiteIdentifier = identifier;
        }
    }
}
