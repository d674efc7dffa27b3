using System;
using System.Collections.Generic;
using System.ServiceModel;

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
    }
}
