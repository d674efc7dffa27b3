/*
 * Abstract base that meets IMaintenancePlugin by leaving all four maintenance hooks abstract, so
 * each derived plugin must implement them.
 */
using ValteMex.Orion.Common.Models;

namespace ValteMex.Orion.Common
{
    public abstract class AbstractMaintenancePlugin : IMaintenancePlugin
    {
        public abstract void StartMaintenace();

        public abstract void PreMaintenace(EntityMaintenanceDetails details);

        public abstract void PostMaintenace(EntityMaintenanceDetails details);

        public abstract void StopMaintenace();
    }
}
