/*
 * Creates an ILogger from any object passed in; the parameter's type places no limit on what that
 * object can be.
 */
namespace ValteMex.Administration.Contract.Logger
{
    public interface ILoggerFactory
    {
        ILogger Create(object obj);
    }
}
