/*
 * Merges the discovered nodes of an old and a new map database into one list marked New, Known or
 * Removed, then turns that list into a history record. GetShallowResults loads job profiles and
 * old nodes from the old map and new nodes from the new map. Each old node is then matched to a
 * new one through the configured duplicate detectors. The record is cached, so later calls reuse
 * it without reloading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Common;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Data;
using ValteMex.NTM.Data.DAL.Contracts;
using ValteMex.NTM.Data.DAL.Discovery.Contracts;
using ValteMex.NTM.Data.Models;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Data.Storages;

namespace ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults
{
    public class ShallowMerging
    {
        private static readonly Log _log = new Log();

        private readonly StoreBase oldStorage;
        private readonly StoreBase newStorage;
        private readonly DirectDataAccessorsFactory oldMapFactory;
        private readonly DirectDataAccessorsFactory newMapFactory;

        private List<DiscoveredNodeEntry> lstDNodesResult;

        private List<JobProfile> lstJobProfiles;
        private List<DiscoveredNodeEntry> oldDNodes;
        private List<DiscoveredNodeEntry> newDNodes;

        DiscoveryHistory historyRecord;

        public ShallowMerging(ConnectionProviderBase newMapConnection, ConnectionProviderBase oldMapConnection)
        {
            newStorage = new DefaultStorage(newMapConnection);
            oldStorage = new DefaultStorage(oldMapConnection);

            newMapFactory = new DirectDataAccessorsFactory();
            oldMapFactory = new DirectDataAccessorsFactory();

            newMapFactory.Initialize(newStorage);
            oldMapFactory.Initialize(oldStorage);
        }

        public DiscoveryHistory GetShallowResults()
        {
            // The result is computed once per instance. LoadDBData must run before
            // MergeDiscoveredNodes, which reads the lists it fills.
            if (historyRecord == null)
            {
                LoadDBData();
                MergeDiscoveredNodes();

                // Only the first job profile from the old map is used, or null when that map has
                // none.
                historyRecord = MergeHelper.GenerateHistoryRecord(lstJobProfiles.Count > 0 ? lstJobProfiles[0] : null, lstDNodesResult);
            }

            return historyRecord;
        }

        private void LoadDBData()
        {
            lstJobProfiles = oldMapFactory.GetDataAccessor<IJobProfileDataAccessor>().GetProfiles().ToList();
            oldDNodes = oldMapFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().ToList();
            newDNodes = newMapFactory.GetDataAccessor<IDiscoveredNodesDataAccessor>().GetAllNodes().ToList();
        }
        
        private void MergeDiscoveredNodes()
        {
            _log.Debug("Merging nodes...");

            // The result list is a copy of the new nodes, all set to Known at first; the leftovers
            // are switched to New at the end.
            lstDNodesResult = newDNodes.ToList();
            lstDNodesResult.ForEach(n => n.MergedStatus = MergedStatus.Known);
            _log.Debug($"Newly detected nodes count = {lstDNodesResult.Count}");

            var factory = new NtmDuplicateDetectorProvider();
            var detectors = factory.CreateDetectors();

            foreach (var oldNode in oldDNodes)
            {
                _log.Debug($"Processing old node: ID = {oldNode.NodeID}; IP = {oldNode.IPAddress}; HostName = {oldNode.HostName}");
            
                // newDNodes shrinks as matches are removed below, so each old node is searched
                // only against new nodes that no earlier old node has claimed.
                var newNode = MergeHelper.DetectOldNode(oldNode, newDNodes, detectors);

                if (newNode != null)
                {
                    _log.Debug($"Found node match: ID = {newNode.NodeID}; IP = {newNode.IPAddress}; HostName = {newNode.HostName}");
                    // The result entry is looked up by NodeID, and First throws if no entry
                    // matches.
                    lstDNodesResult.First(item => item.NodeID.Equals(newNode.NodeID)).MergedStatus = MergedStatus.Known;
                    _log.Debug($"Known node Id changed: OldID = {oldNode.NodeID}; NewID = {newNode.NodeID}");
                    newDNodes.Remove(newNode); 
                }
                else
                {
                    _log.Debug("No match found marking as removed...");
                    oldNode.MergedStatus = MergedStatus.Removed;
                    // The old node object itself is appended with Removed status.
                    lstDNodesResult.Add(oldNode);
                }
            }

            // New nodes that no old node matched are found in the result by NodeID and marked New.
            newDNodes.ForEach(item =>
            {
                var panorama = lstDNodesResult.First(res => res.NodeID.Equals(item.NodeID));
                panorama.MergedStatus = MergedStatus.New;
            });

            _log.Info("Merging nodes finished!");
        }
    }
}
