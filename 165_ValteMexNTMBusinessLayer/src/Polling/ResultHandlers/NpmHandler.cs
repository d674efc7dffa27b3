/*
 * Updates the speed of interfaces already recorded for discovered nodes, using NPM polling
 * results. InterfaceSpeedPollingResults reads the InterfaceSpeed and InterfaceHighSpeed properties
 * of each NPMPollerResult as decimals, keyed by node id and interface index. Handle looks up the
 * stored interface for each pair through the discovered interfaces accessor and copies both speeds
 * onto each one it finds. It then writes all changed interfaces back in one
 * StoreDiscoveredInterfaces call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NPM.Pollers;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    internal class NpmHandler : IPollingResultsHandler
    {
        private static readonly Log log = new Log();

        public string Description
        {
            // Returns the simple name of the handled result type, "NPMPollerResult".
            get { return typeof(NPMPollerResult).Name; }
        }

        public void Handle(GenericServiceContainer serviceContainer, List<NtmPollerResultWrapper> results)
        {
            if (serviceContainer == null)
            {
                throw new ArgumentNullException("serviceContainer");
            }

            if (results == null)
            {
                throw new ArgumentNullException("results");
            }


            var store = serviceContainer.GetService<StoreBase>();

            var directDataAccessorsFactory = new DirectDataAccessorsFactory();
            directDataAccessorsFactory.Initialize(store);
            

            var storedInterfacesToUpdate = new List<StoredDiscoveredInterface>();

            var interfacesToUpdate = InterfaceSpeedPollingResults(results);

            var dataAcessor = directDataAccessorsFactory.GetDataAccessor<IDiscoveredInterfacesDataAccessor>();

            foreach (var interfaceToUpdate in interfacesToUpdate)
            {
                // Makes one lookup for each polled interface; an interface with no stored record
                // for that node and index is left out of the update list.
                var storedInterface = dataAcessor.GetSpecificChildInterfaceForNode(interfaceToUpdate.ParentNodeId, interfaceToUpdate.InterfaceIndex);
                

                if (storedInterface != null)
                {
                    storedInterface.InterfaceSpeed = interfaceToUpdate.InterfaceSpeed;
                    storedInterface.InterfaceHighSpeed = interfaceToUpdate.InterfaceHighSpeed;
                    // Only found records are collected, so an input with no matches ends in a
                    // store call with an empty list.
                    storedInterfacesToUpdate.Add(storedInterface);
                }
            }

            //update the interfaces.
            dataAcessor.StoreDiscoveredInterfaces(storedInterfacesToUpdate, true);
        }

        /// <summary>
        /// Skips results without a node id or of another type with a warning; every other result
        /// yields exactly one entry, even if it carries neither speed property.
        /// </summary>
        internal List<InterfaceSpeedPollingResult> InterfaceSpeedPollingResults(List<NtmPollerResultWrapper> results)
        {
            var res = new List<InterfaceSpeedPollingResult>();
            foreach (var result in results)
            {
                if (!result.NodeId.HasValue)
                {
                    log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is NPMPollerResult))
                {
                    log.Warn("Polling result type does is not NTM polling result.");
                    continue;
                }

                var convertedResult = result.Result as NPMPollerResult;

                var properties = convertedResult.GetProperties().ToList();

                // Property keys are matched against the InterfaceSpeedPollingResult member names,
                // so renaming those members changes which keys are read; only the first match is
                // used.
                var intSpeed = properties.Where(pair =>
                    pair.Key == nameof(InterfaceSpeedPollingResult.InterfaceSpeed)).Select(property => property.Value)
                    .FirstOrDefault();
                var intHighSpeed = properties.Where(pair =>
                    pair.Key == nameof(InterfaceSpeedPollingResult.InterfaceHighSpeed)).Select(property => property.Value)
                    .FirstOrDefault();

                // An absent property gives the default value from FirstOrDefault; if that is null,
                // Convert.ToDecimal yields 0, while a value that cannot be converted makes it
                // throw.
                var inputSpeed = Convert.ToDecimal(intSpeed);
                var inputHighSpeed = Convert.ToDecimal(intHighSpeed);


                res.Add(new InterfaceSpeedPollingResult()
                {
                    InterfaceIndex = convertedResult.Index,
                    ParentNodeId = result.NodeId.Value,
                    InterfaceSpeed = inputSpeed,
                    InterfaceHighSpeed = inputHighSpeed
                });
            }
            return res;
        }
    }
}
