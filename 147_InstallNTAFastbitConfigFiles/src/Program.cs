/*
 * Saves server configuration (a data folder under the machine-wide application data directory plus
 * the SQL connection string from the shared configuration), then stops and starts a Windows
 * service. The service is restarted only after the file is saved. Both service helpers catch and
 * print every exception, so "Success" is printed even if the restart failed.
 */
using System;
using System.IO;
using System.ServiceProcess;
using ValteMex.Orion.Common;
using ValteMex.Netflow.FastBit.Contract;

namespace InstallNTAFastbitConfigFiles
{
    internal class Program
    {
        private const string NetflowServiceName = "NetFlowService";

        /// <summary>
        /// On a typical Windows install this resolves to a folder under C:\ProgramData ending in
        /// FlowStorage\Data.
        /// </summary>
        private static string FastBitDataFolder
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"ValteMex\NTA\FlowStorage\Data"
                );
            }
        }

        static void Main(string[] args)
        {
            FastBitServerConfig.Instance.DatabaseDirectory = FastBitDataFolder;
            string connection = OrionConfiguration.ConnectionString;
            FastBitServerConfig.Instance.SqlConnectionString = connection;
            FastBitServerConfig.Instance.SaveToFile();

            FastBitClientConfig clientConfig = FastBitClientConfig.Instance;
            StopNetflowFastBit();
            StartNetflowFastBit();
            Console.WriteLine("Success");
        }

        public static void StopNetflowFastBit()
        {
            try
            {
                ServiceController nFService = new ServiceController(NetflowServiceName);
                // Stop throws if the service is missing or already stopped; the catch below
                // reports it and returns.
                nFService.Stop();

                var timeToWait = TimeSpan.FromMinutes(2);
                // Throws a timeout exception if the service has not stopped within two minutes.
                nFService.WaitForStatus(ServiceControllerStatus.Stopped, timeToWait);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error stopping netflow storage service: {0}", e); 
            }
        }

        public static void StartNetflowFastBit()
        {
            try
            {
                ServiceController nFService = new ServiceController(NetflowServiceName);
                // Start throws if the service is already running or cannot be found.
                nFService.Start();

                var timeToWait = TimeSpan.FromMinutes(1);
                nFService.WaitForStatus(ServiceControllerStatus.Running, timeToWait);
            }
            catch (Exception e)
            {
                Console.WriteLine("Error starting netflow storage service: {0}", e);
            }
        }
    }
}
