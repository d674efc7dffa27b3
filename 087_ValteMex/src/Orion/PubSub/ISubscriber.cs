/*
 * Callback contract that receives a delivered Notification and returns an awaitable task.
 */
using System.Threading.Tasks;

namespace ValteMex.Orion.PubSub
{
    public interface ISubscriber
    {
        Task OnNotificationAsync(Notification notification);
    }
}
