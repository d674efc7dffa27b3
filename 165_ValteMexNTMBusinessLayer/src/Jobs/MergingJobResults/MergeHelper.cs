using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.BusinessLayer.DuplicateDetectors.Interfaces;
using System.Collections;
using ValteMex.NTM.Common.Enums;
using ValteMex.NTM.Data.Models;
using System.Drawing;
using ValteMex.NTM.Common.Enums.Merging;
using ValteMex.NTM.Common.Helpers;

namespace ValteMex.NTM.BusinessLayer.Jobs.MergingJobResults
{
    public static class MergeHelper
    {
        /// <summary>
        /// Find discovered node corresponding to the old one.
        /// </summary>
        /// <param name="oldNode">
        /// Old discovered node to be located in new one.
        /// </param>
        /// <param name="newNodes">
        /// List of new nodes in which the old one is being searched
        /// </param>
        /// <param name="detectors">
        /// List of detectors used for finding old node in new nodes. Should be ordered
        /// by duplicity probability.
        /// </param>
        /// <returns>
        /// Found discovered node or null.
        /// </returns>
        public static DiscoveredNodeEntry DetectOldNode(DiscoveredNodeEntry oldNode,
            List<DiscoveredNodeEntry> newNodes, IEnumerable<INtmDuplicateDetector> detectors)
        {
            // detectors is not checked; a null value throws only if newNodes is non-empty.
            if (oldNode == null)
            {
                throw new ArgumentNullException("oldNode");
            }
            if (newNodes == null)
            {
                throw new ArgumentNullException("newNodes");
            }

            DiscoveredNodeEntry detectedNode = null;
            // New nodes are the outer loop, so the first matching new node wins even if a
            // higher-ranked detector would match a later node.
            foreach (var newNode in newNodes)
            {
                foreach (var detector in detectors)
                {
                    var result = detector.IsDuplicate(newNode, oldNode);
                    // A null Result means the detector could not decide and counts as no match.
                    if (result.Result.HasValue && result.Result.Value)
                    {
                        //Detection of old node in the collection of new nodes was successfull.
                        //Now set what method helped us in the detection.
                        oldNode.MergingCriteria = detector.DetectorId;

                        detectedNode = newNode;
                        break;
                    }
                }

                if (detectedNode != null)
                {
                    break;
                }
            }

            return detectedNode;
        }

        public static StoredDiscoveredInterface DetectOldInterface(StoredDiscoveredInterface oldDiscInterface,
            IEnumerable<StoredDiscoveredInterface> newDiscInterfaces)
        {
            if (oldDiscInterface == null)
            {
                throw new ArgumentNullException("oldDiscInterface");
            }
            if (newDiscInterfaces == null)
            {
                throw new ArgumentNullException("newDiscInterfaces");
            }

            // Uses the interface's Equals; returns null when nothing matches or the sequence is
            // empty.
            return newDiscInterfaces.FirstOrDefault(interf => interf.Equals(oldDiscInterface));
        }

        /// <summary>
        /// Generates standard history record which is stored in DB. This is used in case of compatibility mode.
        /// </summary>
        /// <param name="lstDNodesResult">
        /// List of discovered node entries that would be stored to database. From these metadata for 
        /// this history are generated.
        /// </param>
        public static DiscoveryHistory GenerateHistoryRecord(JobProfile profile,
            List<DiscoveredNodeEntry> lstDNodesResult)
        {
            if (lstDNodesResult == null)
            {
                throw new ArgumentNullException("lstDNodesResult");
            }

            Guid id;
            string profileName;

            // A null profile gives an empty profile id and the name "AutomaticMerge".
            if (profile != null)
            {
                id = profile.Id;
                profileName = profile.Name;
            }
            else
            {
                id = Guid.Empty;
                profileName = "AutomaticMerge";
            }

            var history = new DiscoveryHistory()
            {
                DiscoveryProfileId = id,
                DiscoveryStatus = (int)Common.Enums.DiscoveryStatus.Finished,
                Name = profileName,
                DateCreated = DateTime.Now,
            };
            foreach (var dnode in lstDNodesResult)
            {
                history.NodeResults.Add(new DiscoveryHistory.NodeResult()
                {
                    DisplayName = dnode.DisplayName,
                    IPAddress = dnode.IPAddress == null ? string.Empty : dnode.IPAddress.ToString(),
                    MergedStatus = (int)dnode.MergedStatus,
                    PrimaryRole = dnode.SortRoles()[0],
                });
            }

            // Called after all node results are added so the description covers every node.
            history.SerializeDescription();

            return history;
        }

        /// <summary>The status as the scan results show it, read from the strings (MergedStatus_New, ...).</summary>
        public static string GetStatusName(MergedStatus status)
        {
            return status.GetEnumText(Strings.Resources.ResourceManager);
        }

        /// <summary>Removed nodes show light red, updated or edited ones light yellow, the others white.</summary>
        public static Color GetStatusColor(MergedStatus status)
        {
            switch (status)
            {
                case MergedStatus.Removed:
                    return Color.FromArgb(248, 205, 206);
                case MergedStatus.Updated:
                case MergedStatus.Edited:
                    return Color.FromArgb(251, 249, 207);
                default:
                    return Color.White;
            }
        }

        /// <summary>What merging a node of this status does to the map.</summary>
        public static string GetMergeActionDisplayName(MergedStatus status)
        {
            switch (status)
            {
                case MergedStatus.New:
                    return "Add to the map";
                case MergedStatus.Removed:
                    return "Remove from the map";
                case MergedStatus.Updated:
                    return "Update on the map";
                case MergedStatus.Edited:
                    return "Keep the changes made on the map";
                default:
                    return "Keep on the map";
            }
        }
    }


}
