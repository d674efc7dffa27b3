using System.Data.Common;

namespace ValteMex.InformationService.InformationServiceClient
{
    /// <summary>
    /// Fills data tables from a SWQL command's results.
    /// </summary>
    public class InformationServiceDataAdapter : DbDataAdapter
    {
        public InformationServiceDataAdapter()
        {
        }

        public InformationServiceDataAdapter(InformationServiceCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }
}
