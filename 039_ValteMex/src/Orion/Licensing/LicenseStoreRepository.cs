/*
 * Loads and persists the license store. Load reads every stored assignment and builds a store from
 * them, then clears the construction changes. It runs the integrity reconcile, saves if that
 * changed anything, and hands the store to the given owner. Save writes the flattened assignments
 * of every license, then notifies each change listener, and clears the change flag last.
 */
using System;
using System.Linq;
using System.Security.Claims;
using ValteMex.Orion.Licensing.Contract;
using ValteMex.Logging;

namespace ValteMex.Orion.Licensing
{
    public class LicenseStoreRepository : ILicenseStoreRepository
    {
        private static readonly Log Log = new Log();
        private readonly ILicenseAssignmentsRepository _assignments;
        private readonly ILicenseStoreFactory _factory;
        private readonly ILicenseStoreIntegrity _integrity;
        private readonly IAssignmentChangeListener[] _listeners;

        public LicenseStoreRepository(ILicenseAssignmentsRepository assignments, ILicenseStoreFactory factory, ILicenseStoreIntegrity integrity, IAssignmentChangeListener[] listeners)
        {
            if (assignments == null)
                throw new ArgumentNullException("assignments");
            if (factory == null)
                throw new ArgumentNullException("factory");
            if (integrity == null)
                throw new ArgumentNullException("integrity");
            if (listeners == null)
                throw new ArgumentNullException("listeners");

            _assignments = assignments;
            _factory = factory;
            _integrity = integrity;
            _listeners = listeners;
        }

        public LicenseStore Load(ClaimsPrincipal owner)
        {
            var allAssignments = _assignments.LoadAll();
            var store = _factory.Create(allAssignments);
            // Clearing here means HasChanges below reflects only what Reconcile did, not the
            // building of the store.
            store.ClearChanges();

            if (Log.IsDebugEnabled)
                Log.Debug("Created license store:\r\n" + store.Format());

            _integrity.Reconcile(store, allAssignments);

            if (store.HasChanges)
            {
                if (Log.IsDebugEnabled)
                    Log.Debug("Reconciled license store:\r\n" + store.Format());
                else
                    Log.Info("Reconciled license store.");

                // Repairs are saved before ChangeOwner is applied.
                Save(store);
            }

            store.ChangeOwner(owner);
            return store;
        }

        public void Save(LicenseStore store)
        {
            if (store == null)
                throw new ArgumentNullException("store");

            if (!store.HasChanges)
            {
                Log.Debug("License assignments have not been modified, nothing to save.");
                return;
            }

            // Persistence comes first; if ReplaceAll or a listener throws, ClearChanges is skipped
            // and the store still reports changes.
            SaveAssignments(store);

            foreach (var listener in _listeners)
                listener.Update(store);

            store.ClearChanges();
        }

        private void SaveAssignments(LicenseStore store)
        {
            // Assignments are gathered per license, so the persisted set is whatever the licenses
            // currently hold, and it replaces the whole stored set.
            var assignments = store.FindAllLicenses()
                                   .SelectMany(license => license.GetAssignments())
                                   .ToArray();

            _assignments.ReplaceAll(assignments);
        }
    }
}
