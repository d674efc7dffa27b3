using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.Common.OIP
{
    public class OipTimerFactory : IOipTimerFactory
    {
        private readonly IOipHandler oipHandler;

        public OipTimerFactory(IOipHandler oipHandler)
        {
            Require.NotNull(oipHandler, nameof(oipHandler));
            this.oipHandler = oipHandler;
        }

        public IOipTimer Create()
        {
            return new OipTimer(oipHandler);
        }
    }
}
