/*
 * Minimal license contract exposing a single check operation.
 */
namespace ValteMex.Orion.Core.Common
{
    public interface ILicense
    {
        void CheckLicense();
    }

}
