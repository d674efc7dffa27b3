/*
 * Receives a facility instance after its status changes, together with the status it had before.
 */
using ValteMex.HighAvailability.Contract.Model;

namespace ValteMex.HighAvailability.Contract
{
    public interface IInstanceEventsHandler<T> where T : FacilityInstance
    {
        void OnStatusChanged(T instance, FacilityStatusEnum previousStatus);
    }
}
