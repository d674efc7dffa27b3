/*
 * Contract that reports whether database access has been configured.
 */
namespace ValteMex.Administration.Common
{
    public interface IDbAccessDetector
    {
        bool IsDbConfigured();
    }
}
