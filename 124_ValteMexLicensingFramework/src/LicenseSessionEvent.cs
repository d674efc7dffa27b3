// ReSharper disable once CheckNamespace
namespace ValteMex.Licensing.Framework
{
    /// <summary>
    /// This class has no members.
    /// </summary>
    class LicenseSessionEvent
    {
    }
}
