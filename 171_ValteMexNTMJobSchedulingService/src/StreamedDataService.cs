namespace ValteMex.NTM.JobSchedulingService
{
    using System;
    using System.Configuration;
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
        /// <param name="filePath">Absolute path of a file in the map files folder (MapfilesStorage), where the jobs write their maps.</param>
        /// <returns>File stream.</returns>
        public Stream GetStreamedData(Guid jobId, string filePath)
        {
            try
            {
                // MapfilesStorage is a format string whose {0} is the common application data folder, as the jobs read it.
                var mapsFolder = Path.GetFullPath(string.Format(ConfigurationManager.AppSettings["MapfilesStorage"], Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)));
                if (!Path.GetFullPath(filePath).StartsWith(mapsFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                {
                    throw new UnauthorizedAccessException("The file is not in the map files folder.");
                }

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
