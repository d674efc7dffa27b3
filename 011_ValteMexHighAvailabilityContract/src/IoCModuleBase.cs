/*
 * A module adds its own registrations to the container it is given.
 */
namespace ValteMex.HighAvailability.Contract
{
    abstract public class IoCModuleBase
    {
        abstract public void Bind(IoCContainerBase ioc);
    }
}
