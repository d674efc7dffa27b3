/*
 * Callback for installation progress, passed as an unsigned integer.
 */
namespace ValteMex.Administration.Common.ObjectModel
{
    public delegate void InstallationChangedEventHandler(uint progress);
}
