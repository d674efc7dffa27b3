namespace ValteMex.NTM.JobSchedulingService
{
    using System;
    using System.IO;
    using System.ServiceModel;

    using ValteMex.Logging;
    using ValteMex.NTM.JobSchedulingService.Contract;
    using ValteMex.NTM.JobSchedulingService.Contract.Faults;

    /// <summary>
    /// Implementation of the <see cref="IStreamedDataService"/>
    /// </summary>
    public class StreamedDataService : IStreamedDataService
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// Streams file to the client by opening file from specified path.
        /// </summary>
        /// <param name="jobId">Guid of the job.</param>
        /// <param name="filePath">Absolute path for streamable file.</param>
        /// <returns>File stream.</returns>
        public Stream GetStreamedData(Guid jobId, string filePath)
        {
            try
            {
                return File.OpenRead(filePath);
            }
            catch (Exception ex)
            {
                Log.Error("Error retrieving streamed data.", ex);

                var jobsFault = new NTMJobsFault();
                jobsFault.SetFaultDetails(ex);

                throw new FaultException<NTMJobsFault>(jobsFault);
            }

        }
    }
}
