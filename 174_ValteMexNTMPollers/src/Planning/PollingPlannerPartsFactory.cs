using System;
using ValteMex.NTM.Common.CodeStructures.ObjectTypeFactory;

namespace ValteMex.NTM.Pollers.Planning
{
    /// <summary>
    /// Creates planner parts by their Description from the parts in the loaded assemblies.
    /// </summary>
    internal class PollingPlannerPartsFactory : ObjectTypeFactoryBase<PollingPlannerPartsFactory>, IPollingPlannerPartFactory
    {
        private class PlannerPartTypeProvider : ObjectTypeProviderBase
        {
            protected override bool IsSupportedType(Type type)
            {
                return type.GetInterface(typeof(IPollingPlannerPart).FullName, false) != null;
            }

            protected override string GetTypeIdentifier(Type type)
            {
                return ((IPollingPlannerPart)Activator.CreateInstance(type)).Description;
            }
        }

        public PollingPlannerPartsFactory() : base(new PlannerPartTypeProvider())
        {
        }

        public static IPollingPlannerPartFactory GetInstance()
        {
            return _GetInstance();
        }

        /// <summary>
        /// An unknown name is refused here, so that the planner fails when it is built.
        /// </summary>
        public IPollingPlannerPart Create(string description)
        {
            var part = (IPollingPlannerPart)CreateObjectInstance(description);
            if (part == null)
                throw new ArgumentException(string.Format("Unknown polling planner '{0}'", description), "description");
            return part;
        }

        public Type GetTypeByDescription(string description)
        {
            return GetObjectTypeByName(description);
        }
    }
}
