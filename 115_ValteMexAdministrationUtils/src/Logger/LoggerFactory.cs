/*
 * Creates a ValteMexLogAdapter named after the runtime type of the object passed in.
 */
using ValteMex.Administration.Contract.Logger;

namespace ValteMex.Administration.Utils.Logger
{
    public class LoggerFactory:ILoggerFactory
    {
        public ILogger Create(object obj)
        {
            return new ValteMexLogAdapter(obj.GetType());
        }
    }
}
