/*
 * Defines an event handler that returns a Task, and a notifier whose FeaturesChanged event uses
 * that handler type.
 */
using System.Threading.Tasks;

#nullable enable

namespace ValteMex.Orion.Feature.Client.Notifier
{
    public delegate Task AsyncEventHandler<in TEventArgs>(object sender, TEventArgs e);

    public interface IFeaturesChangedNotifier
    {
        event AsyncEventHandler<FeaturesChangedEventArgs> FeaturesChanged;
    }
}
