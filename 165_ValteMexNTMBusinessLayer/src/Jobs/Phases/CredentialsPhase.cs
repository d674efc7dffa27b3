/*
 * Stores the configuration's credentials through a credentials manager built over the shared
 * StoreBase. It then writes the stored IDs back onto the same Credential objects that the
 * configuration holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ValteMex.Logging;
using ValteMex.NTM.Data.Storages;
using ValteMex.Orion.Core.SharedCredentials;
using ValteMex.NTM.Common.CodeStructures;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Credentials;
using ValteMex.NTM.Discovery.Models;

namespace ValteMex.NTM.BusinessLayer.Jobs.Phases
{
    /// <summary>
    /// Class representing credentials phase.
    /// </summary>
    internal class CredentialsPhase : TopologyJobPhase
    {
        private readonly Log log = new Log();

        public CredentialsPhase(GenericServiceContainer services, Action<object, EventArgs> progressHandler)
            : base(services, progressHandler)
        {

        }

        public override void Execute()
        {
            // Reads the same configuration service type as the discovery phase, so the IDs
            // assigned below are visible there.
            var configuration = sharedServices.GetService<NTMDiscoveryJobConfiguration>();
            var store = sharedServices.GetService<StoreBase>();

            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(store);
            StoreCredentials(configuration.ValidCredentials, configuration.VIMConfiguration.SelectedCredentials, factory);
        }

        public override void Cancel()
        {

        }

        private void StoreCredentials(IList<Credential> validCredentials, IList<Credential> vimSelectedCredentials,
            DataAccessorsFactoryBase factory)
        {
            try
            {
                var credManger = (new CredentialsManagerBuilder()).Build(factory);

                // VIM-selected credentials are stored before the valid ones. ToList passes new
                // lists, but they hold the same Credential objects.
                credManger.StoreCredentials(vimSelectedCredentials.ToList());
                //for now I ignore any other things then discvoery, thus I do not have to care that 
                //I in the same transaction store credential in two explicit parts.
                credManger.StoreCredentials(validCredentials.ToList());

                // IDs are looked up after both store calls and assigned in place, so the
                // configuration lists carry database IDs for the later phases.
                foreach (var vCred in validCredentials)
                {
                    vCred.ID = credManger.GetCredentialId(vCred);
                }
                foreach (var vCred in vimSelectedCredentials)
                {
                    vCred.ID = credManger.GetCredentialId(vCred);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown, so FullTopologyJob reports them as a failed
                // job.
                log.Error("Unexpected exception occured while storing credentials.", ex);
                throw;
            }
        }
    }
}
