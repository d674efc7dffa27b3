/*
 * Builds net.tcp addresses for the job scheduler on shared port 17777, and exposes two multipliers
 * of 1.5 through getters. GetJobSchedulerBaseAddress produces the scheme, host and port root, and
 * the other address methods resolve a relative route against it, so every address they return has
 * the same scheme and port.
 */
using System;

namespace ValteMex.JobEngine
{
    public class JobEngineWcfSettings
    {
        /// <summary>
        /// Shared port on which the services are hosted.
        /// </summary>
        public const int WcfSharedPort = 17777;

        /// <summary>
        /// This scheme is passed to UriBuilder. The built base address ends in a slash, so relative
        /// routes resolve beneath it.
        /// </summary>
        private const string JobSchedulerProtocol = "net.tcp";

        // Route for Job Scheduler SSL communication
        private const string JobSchedulerLocalRoute = "valtemex/jobengine/router/ssl";
        private const string JobSchedulerLocalHostname = "localhost";

        private const double DefaultMaxConcurentCallsMultiplier = 1.5;
        private const double DefaultMaxConcurrentSessionsMultiplier = 1.5;

        public static Uri GetJobSchedulerAddress(string hostname)
        {
            if (hostname == null)
            {
                throw new ArgumentNullException("hostname");
            }
            else
            {
                Uri baseAddress = GetJobSchedulerBaseAddress(hostname);
                return new Uri(baseAddress, JobSchedulerLocalRoute);
            }
        }

        public static Uri GetLocalJobSchedulerAddress()
        {
            return GetJobSchedulerAddress(JobSchedulerLocalHostname);
        }

        public static Uri GetLocalJobSchedulerEventsAddress(string endpoint)
        {
            // The hostname methods reject only null, but this method also refuses an empty
            // endpoint.
            if (string.IsNullOrEmpty(endpoint))
            {
                throw new ArgumentException("Empty string not allowed");
            }
            else
            {
                Uri baseAddress = GetJobSchedulerBaseAddress(JobSchedulerLocalHostname);
                return new Uri(baseAddress, "jobengine/scheduledjobevents/" + endpoint);
            }
        }

        public static Uri GetJobSchedulerBaseAddress(string hostname)
        {
            if (hostname == null)
            {
                throw new ArgumentNullException("hostname");
            }
            else
            {
                UriBuilder uriBuilder = new UriBuilder(
                    JobSchedulerProtocol, hostname, WcfSharedPort);
                return uriBuilder.Uri;
            }
        }

        public static double GetDefaultMaxConcurentCallsMultiplier()
        {
            return DefaultMaxConcurentCallsMultiplier;
        }

        public static double GetDefaultMaxConcurrentSessionsMultipier()
        {
            return DefaultMaxConcurrentSessionsMultiplier;
        }
    }
}
