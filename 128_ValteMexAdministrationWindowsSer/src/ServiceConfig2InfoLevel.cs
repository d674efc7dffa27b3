/*
 * Info level selecting failure-actions configuration for QueryServiceConfig2 and
 * ChangeServiceConfig2.
 */
namespace ValteMex.Administration.WindowsServices
{
    internal enum ServiceConfig2InfoLevel
    {
        ServiceConfigFailureActions = 0x00000002
    }
}
