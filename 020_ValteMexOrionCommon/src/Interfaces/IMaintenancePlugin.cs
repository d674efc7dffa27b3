using ValteMex.Orion.Common.Models;

namespace ValteMex.Orion.Common
{
    /// <summary>
    /// The four maintenance steps a plug-in takes part in (see AbstractMaintenancePlugin).
    /// </summary>
    public interface IMaintenancePlugin
    {
        void StartMaintenace();

        void PreMaintenace(EntityMaintenanceDetails details);

        void PostMaintenace(EntityMaintenanceDetails details);

        void StopMaintenace();
    }
}
