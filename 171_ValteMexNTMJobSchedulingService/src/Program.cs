using System;
using System.Collections.Generic;
using System.IO;
using System.ServiceModel;
using ValteMex.NTM.Data;

namespace ValteMex.NTM.JobSchedulingService
{
    /// <summary>
    /// Console start of the job scheduling service: hosts the scheduling, scheduler-events and
    /// streamed-data services at the endpoints that the configuration file names.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var hosts = StartServices();
            Console.WriteLine("Job scheduling service started; press Enter to stop.");
            Console.ReadLine();
            foreach (var host in hosts)
            {
                host.Close();
            }
        }

        public static List<ServiceHost> StartServices()
        {
            CreateResultsStore();
            var hosts = new List<ServiceHost>
            {
                new ServiceHost(typeof(JobSchedulingService)),
                new ServiceHost(typeof(SchedulerEventsListenerService)),
                new ServiceHost(typeof(StreamedDataService))
            };
            foreach (var host in hosts)
            {
                host.Open();
            }

            return hosts;
        }

        /// <summary>
        /// The results store that the ConnectionString setting names (table JobResults) is made from its
        /// schema shipped beside the service, where it does not exist yet.
        /// </summary>
        private static void CreateResultsStore()
        {
            var dbPath = SchedulerEventsListenerService.DBPath;
            if (!File.Exists(dbPath))
            {
                var script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "NTMJobScheduling.sql");
                using (var connectionProvider = new SQLiteConnectionProvider(dbPath, script))
                {
                    connectionProvider.CreateTargetDatabase();
                }
            }
        }
    }
}
