/*
 * Factory whose Create method returns an IOipTimer.
 */
namespace ValteMex.Administration.Common.OIP
{
    public interface IOipTimerFactory
    {
        IOipTimer Create();
    }
}
