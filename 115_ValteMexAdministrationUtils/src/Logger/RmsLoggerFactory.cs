/*
 * Creates a LoggerAdapter named after the type argument T.
 */
using ValteMex.ReleaseManagement.Model.Services;

namespace ValteMex.Administration.Utils.Logger
{
    public class RmsLoggerFactory : ILoggerFactory
    {
        public ILoggerAdapter GetLogger<T>()
        {
            return new LoggerAdapter(typeof(T));
        }
    }
}
