/*
 * Saves the serial number and service tag reported for nodes as node properties. GetSerialNumbers
 * keeps each NtmSerialNumberResult that has a node id and at least one non-empty value. Handle
 * writes each kept entry through the discovered nodes accessor as a pair of named properties in
 * one StoreNodeProperty call. Null arguments are rejected before the store is touched, and results
 * without a node id or of another type are logged and skipped.
 */
using ValteMex.Logging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Discovery;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.ResultsProcessing;
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.NTM.Common.CodeStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValteMex.NTM.BusinessLayer.Polling.ResultHandlers
{
    /// <summary>
    /// This class represents SerialNumberHandler.
    /// </summary>
    public class SerialNumberHandler : IPollingResultsHandler
    {
        private static readonly Log _log = new Log();

        public string Description
        {
            // Returns the simple name of the handled result type, "NtmSerialNumberResult".
            get { return typeof(NtmSerialNumberResult).Name; }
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

            // Storing results
            var store = serviceContainer.GetService<StoreBase>();
            var directDataAccessorsFactory = new DirectDataAccessorsFactory();
            directDataAccessorsFactory.Initialize(store);

            var dataAccessor = directDataAccessorsFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>();

            foreach (var serialNumber in GetSerialNumbers(results))
            {
                // Both properties are always sent together, so a node that reported only a service
                // tag still gets a SerialNumber property holding that result's null or empty
                // value.
                var serialProp = new SqlProperty()
                {
                    Name = "SerialNumber",
                    Value = serialNumber.SerialNumber
                };

                var tagProp = new SqlProperty()
                {
                    Name = "ServiceTag",
                    Value = serialNumber.ServiceTag
                };


                // The list exists only to produce the two-element array the accessor takes, and
                // the accessor is called once for each entry.
                dataAccessor.StoreNodeProperty(serialNumber.NodeId, new List<SqlProperty>() { serialProp, tagProp }.ToArray());
            }
        }

        internal List<Data.Models.Topology.SerialNumberEntry> GetSerialNumbers(List<NtmPollerResultWrapper> results)
        {
            var res = new List<Data.Models.Topology.SerialNumberEntry>();
            foreach (var result in results)
            {
                if (!result.NodeId.HasValue)
                {
                    _log.Warn("Polling result has no parent node id specified.");
                    continue;
                }

                if (!(result.Result is NtmSerialNumberResult))
                {
                    _log.Warn("Polling result type is not Serial Number polling result.");
                    continue;
                }

                var convertedResult = result.Result as NtmSerialNumberResult;
                // A result is dropped only when both values are null or empty; for example, a
                // serial number with an empty service tag is kept.
                if (string.IsNullOrEmpty(convertedResult.SerialNumber) && string.IsNullOrEmpty(convertedResult.ServiceTag))
                {
                    _log.Debug("No polling result entries to store.");
                    continue;
                }

                res.Add(new Data.Models.Topology.SerialNumberEntry()
                {
                    NodeId = result.NodeId.Value,
                    SerialNumber = convertedResult.SerialNumber,
                    ServiceTag = convertedResult.ServiceTag
                });
            }

            return res;
        }
    }
}
