/*
 * Process rejects a null result and an uninitialized processor, then builds a
 * DirectDataAccessorsFactory over the shared StoreBase service and takes its node roles accessor.
 * It handles each node whose virtualization device feature is present with a value and whose
 * NodeID feature has a value. For such a node it reads the stored roles, maps each device role to
 * a NodeRole through GetRolesFromDeviceType and calls AddNodeRole for those missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NTM.Common.Enums;
using DirectDataAccessorsFactory = ValteMex.NTM.Data.DirectDataAccessorsFactory;
using NodeRole = ValteMex.NTM.Common.Enums.NodeRole;
using VirtualizationDeviceType = ValteMex.NTM.Topology.Calculation.Features.VirtualizationDeviceType;

namespace ValteMex.NTM.Topology.Calculation.ResultProcessors
{
    /// <summary>
    /// Writes virtualization roles (VMware data center, ESX host and guest, Hyper-V host and guest) of calculated
    /// nodes to the node roles store, adding only roles that are not already stored.
    /// </summary>
    class VirtualizationRolesProcessor : CalculationResultProcessorBase
    {
        /// <summary>
        /// Feature key passed to GetFeature to read a node's NodeID.
        /// </summary>
        private const int NodeIdFeature = 1;
        /// <summary>
        /// Feature key passed to HasFeature and GetFeature to read a node's VirtualizationDevice.
        /// </summary>
        private const int VirtualizationDeviceFeature = 341;

        public override void Process(Orion.Topology.Framework.Engine.Result calculationResult)
        {
            if (calculationResult == null)
            {
                throw new ArgumentNullException("calculationResult");
            }

            if (!isInitialized)
            {
                throw new InvalidOperationException("Can't process calculation result without processor initialization.");
            }
            
            // A new factory and accessor are made on each call, bound to the StoreBase that the
            // shared services hold at that moment.
            var factory = new DirectDataAccessorsFactory();
            factory.Initialize(sharedServices.GetService<ValteMex.NTM.Data.Storages.StoreBase>());
            var roleDaccessor = factory.GetDataAccessor<ValteMex.NTM.Data.DAL.Contracts.INodeRolesDataAccessor>();

            foreach (var n in calculationResult.Nodes.Where(n => n.HasFeature(VirtualizationDeviceFeature) && n.GetFeature<NTM.Topology.Calculation.Features.VirtualizationDevice>(VirtualizationDeviceFeature).HasValue))
            {
                var nodeId = n.GetFeature<Orion.Topology.Framework.Features.NodeID>(NodeIdFeature);
                // Nodes without a NodeID value are skipped, because roles are read and written by
                // that ID.
                if (!nodeId.HasValue) continue;
                // Stored roles are read once per node, so the Contains check sees only roles
                // stored before this node. A NodeRole that the mapping yields twice is not caught
                // by it.
                var rolesFromDb = roleDaccessor.GetNodeRoles(nodeId.Value.Value);
                foreach (var role in GetRolesFromDeviceType(n.GetFeature<NTM.Topology.Calculation.Features.VirtualizationDevice>(VirtualizationDeviceFeature).Value))
                {
                    if(rolesFromDb.Contains(role)) continue;
                    roleDaccessor.AddNodeRole(nodeId.Value.Value, role, false, true);
                }

            }
        }


        public override string ProcessorName
        {
            get { return KnownCalculationResultProcessors.VirtualizationRolesProcessor; }
        }

        /// <summary>
        /// Each device role gives at most one NodeRole, in the order of device.Roles. Types outside
        /// the five cases give none, and an empty Roles gives an empty list.
        /// </summary>
        private IEnumerable<NodeRole> GetRolesFromDeviceType(NTM.Topology.Calculation.Features.VirtualizationDevice device)
        {
            var res = new List<NodeRole>();
            foreach (var role in device.Roles)
            {
                switch (role.Type)
                {
                    case VirtualizationDeviceType.vmWareESX:
                        {
                            res.Add(NodeRole.VmWareHost);
                            break;
                        }
                    case VirtualizationDeviceType.vmWareDataCenter:
                        {
                            res.Add(NodeRole.VmWareDataCenter);
                            break;
                        }
                    case VirtualizationDeviceType.vmWareGuest:
                        {
                            res.Add(NodeRole.VmWareGuest);
                            break;
                        }
                    case VirtualizationDeviceType.hyperVHost:
                    {
                        res.Add(NodeRole.HyperVHost);
                        break;
                    }
                    case VirtualizationDeviceType.hyperVGuest:
                        {
                        res.Add(NodeRole.HyperVGuest);
                        break;
                    }
                }
            }
            return res;
        }

    }
}
