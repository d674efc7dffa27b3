using ValteMex.Administration.Contract.Utils;
using ValteMex.OrionImprovement.Client;

namespace ValteMex.Administration.Common.OIP
{
    /// <summary>
    /// Has the client collect and send this machine's system description once, as soon as the
    /// client may transmit; before that nothing is collected, so the description is not lost.
    /// </summary>
    public class OipSystemDescriptionCollector : IOipSystemDescriptionCollector
    {
        private readonly object lockObject = new object();
        private readonly IOipClient oipClient;
        private bool collected;

        public OipSystemDescriptionCollector(IOipClient oipClient)
        {
            Require.NotNull(oipClient, nameof(oipClient));
            this.oipClient = oipClient;
        }

        public void CollectIfNeeded()
        {
            lock (lockObject)
            {
                if (collected || !oipClient.CanTransmit)
                {
                    return;
                }

                oipClient.CollectSystemDescription();
                collected = true;
            }
        }
    }
}
