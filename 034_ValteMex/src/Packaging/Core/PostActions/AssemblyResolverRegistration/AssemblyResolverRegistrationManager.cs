/*
 * Entry point for updating assembly resolver registrations for packages from a context. Each
 * update writes a start message to a logger that all instances share.
 */
namespace ValteMex.Packaging.Core.PostActions.AssemblyResolverRegistration
{
    using ValteMex.Packaging.Contract.PostActions.AssemblyResolverRegistration;
    using ValteMex.Logging;

    public class AssemblyResolverRegistrationManager
    {
        private static readonly Log Log = new Log();

        public void UpdateAssemblyResolverRegistration(UpdateAssemblyResolverRegistrationContext updateAssemblyResolverRegistrationContext)
        {
            Log.Info("Starting assembly registration update for packages ...");
        }
    }
}
