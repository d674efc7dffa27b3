/*
 * Switches background sync on or off and registers site identifier strings.
 */
namespace ValteMex.Licensing.Gen4.Interfaces
{
    public interface IFrameworkManagement
    {
        bool AllowBackgroundSync { get; set; }
        
        void AddSiteIdentifier(string identifier);
    }
}
