/*
 * Builds the list of remote targets to poll by running a chain of planner parts. The parts are
 * created once, in the constructor, from the planner names in the container's
 * PollingConfiguration, using the shared parts factory. Each PlanPolling call starts a new list
 * and passes it, together with the container's StoreBase, to every part in configured order.
 */
using System;
using System.Collections.Generic;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Common.CodeStructures;

namespace ValteMex.NTM.Pollers.Planning
{
    public static class KnownPollingPlanners
    {
        public static readonly string NodePollingPlanner = "NodePollingPlanner";
        public static readonly string InterfacePollingPlanner = "InterfacePollingPlanner";
    }

    public static class NtmPollingPlanCreator
    {
        public static IPollingPlanner CreateDefaultWithServices(GenericServiceContainer services)
        {
            return new PollingPlanner(services);
        }
    }

    internal sealed class PollingPlanner : IPollingPlanner
    {
        private readonly GenericServiceContainer serviceContainer;
        private readonly List<IPollingPlannerPart> parts = new List<IPollingPlannerPart>();

        public PollingPlanner(GenericServiceContainer services)
        {
            // The null check comes before CreateParts, which would otherwise fail on its first
            // GetService call.
            if (services == null)
                throw new ArgumentNullException("services");

            CreateParts(services);
            serviceContainer = services;
        }

        public List<RemoteTarget> PlanPolling()
        {
            var remoteTargets = new List<RemoteTarget>();
            foreach (var part in parts)
            {
                // The store is fetched from the container again for each part on every call.
                part.Plan(serviceContainer.GetService<StoreBase>(), remoteTargets);
            }

            return remoteTargets;
        }

        private void CreateParts(GenericServiceContainer services)
        {
            var pollingConfiguration = services.GetService<PollingConfiguration>();
            var factory = PollingPlannerPartsFactory.GetInstance();

            foreach (var pollingPlannerPartName in pollingConfiguration.PollingPlanners)
            {
                parts.Add(factory.Create(pollingPlannerPartName));
            }
        }
    }
}
