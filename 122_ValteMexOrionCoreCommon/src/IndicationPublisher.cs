using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ValteMex.InformationService.Contract2;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Indications;

namespace ValteMex.Orion.Core.Common
{
    /// <summary>
    /// Used to publish indications to Publish/Subscribe bus
    /// </summary>
    public class IndicationPublisher
    {
        /// <summary>
        /// Creates a new reporter proxy for each publish when Reporter is not set.
        /// </summary>
        private readonly Func<IndicationReporterProxy> proxyFactory;
        /// <summary>
        /// Shared by all publishers; hook names are unique keys.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IndicationHook> indicationHooks = new ConcurrentDictionary<string, IndicationHook>();
        static Log log = new Log();
        /// <summary>
        /// Process-wide switch; when set, every ReportIndication call only logs and returns, and
        /// hooks do not run.
        /// </summary>
        private static bool disablePublishMessage = false;

        public IndicationPublisher() : this(InformationServiceConnectionProvider.CreateReporterToMainHostV3)
        {
        }

        private IndicationPublisher(Func<IndicationReporterProxy> proxyFactory)
        {
            this.proxyFactory = proxyFactory;
        }
        /// <summary>
        /// Same as the default constructor: proxies are created through the V3 factory, the only
        /// reporter factory the SWIS client has.
        /// </summary>
        public static IndicationPublisher CreateV3()
        {
            return new IndicationPublisher(InformationServiceConnectionProvider.CreateReporterToMainHostV3);
        }

        /// <summary>
        /// Pub/Sub reporter to use for reporting indications. If not set each time proxy to main host would be retrieved from InformationServiceConnectionProvider.
        /// </summary>
        public IIndicationReporter Reporter
        {
            get;
            set;
        }

        public static bool DisablePublishMessage
        {
            get
            {
                return disablePublishMessage;
            }
            set
            {
                disablePublishMessage = value;
            }
        }

        /// <summary>
        /// Registers a hook which will be executed on each indication publish. Used to externally log indications.
        /// </summary>
        public static void RegisterIndicationHook(string name, IndicationHook hook)
        {
            // GetOrAdd returns the existing hook when the name is taken, so registering a
            // different hook under a used name throws. Re-registering the same delegate instance
            // is accepted without error.
            if (indicationHooks.GetOrAdd(name, hook) != hook)
                throw new ArgumentException("Hook with the same name is already registered", "name");
        }

        /// <summary>
        /// Unregister indication hook
        /// </summary>
        public static void UnregisterIndicationHook(string name)
        {
            IndicationHook indicationHook;
            // Removing an unknown name does nothing.
            indicationHooks.TryRemove(name, out indicationHook);
        }
        

        private delegate void ReportMethod(IIndicationReporter reporter);

        /// <summary>
        /// Represents method which is executed with every indication publish event
        /// </summary>
        /// <param name="indicationType">Type of the indication.</param>
        /// <param name="indicationProperties">The indication properties.</param>
        /// <param name="sourceInstanceProperties">The source instance properties.</param>
        public delegate void IndicationHook (string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties);

        private void Process(ReportMethod report)
        {
            // Without a set Reporter, a new proxy is disposed after each call, and failures while
            // creating it or reporting are logged, not thrown. With a set Reporter, exceptions
            // from the report delegate propagate to the caller.
            if (Reporter == null)
            {
                try
                {
                    using (var reporter = proxyFactory())
                    {
                        report(reporter);
                    }
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("IndicationPublisher.Process, Error - {0}", ex);
                }
            }
            else
            {
                report(Reporter);
            }
        }

        /// <summary>
        /// Publishes indication. Reporter is reused if the same indication publisher instance publishes multiple indications.
        /// </summary>
        /// <param name="indicationType">Type of the indication.</param>
        /// <param name="indicationProperties">The indication properties.</param>
        /// <param name="sourceInstanceProperties">The source instance properties.</param>
        private void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties, IIndicationReporter reporter)
        {
            if (disablePublishMessage)
            {
                log.Info("Publishing message is disabled");
                return;
            }

            try
            {
                // Hooks are queued before sending, so they still run even if the send below fails.
                ProcessIndicationHooks(indicationType, indicationProperties, sourceInstanceProperties);

                reporter.ReportIndication(indicationType, indicationProperties, sourceInstanceProperties);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("IndicationPublisher.ReportIndication - {0}", ex);
            }
        }

        /// <summary>
        /// Publishes indication.
        /// </summary>
        /// <param name="indicationType">Type of the indication.</param>
        /// <param name="indicationProperties">The indication properties.</param>
        /// <param name="sourceInstanceProperties">The source instance properties.</param>
        public void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            Process((reporter) => ReportIndication(indicationType, indicationProperties, sourceInstanceProperties, reporter));
        }

        /// <summary>
        /// Publishes indication.
        /// </summary>
        /// <param name="indication">Indication instance.</param>
        public void ReportIndication(IIndication indication)
        {
            Process((reporter) =>
                        ReportIndication(indication.IndicationType, indication.GetIndicationProperties(), indication.GetSourceInstanceProperties(), reporter));
        }

        /// <summary>
        /// Publishes multiple indications.
        /// </summary>
        /// <param name="indications">The indications.</param>
        public void ReportIndications(IEnumerable<IIndication> indications)
        {
            Process((reporter) =>
                        {
                            // All indications share one reporter. A failure in one is logged
                            // inside ReportIndication and does not stop the rest.
                            foreach (var indication in indications)
                            {
                                ReportIndication(indication.IndicationType, indication.GetIndicationProperties(),
                                                 indication.GetSourceInstanceProperties(), reporter);
                            }
                        });
        }

        private void ProcessIndicationHooks(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            // A snapshot is taken so hooks registered or removed during the run do not affect this
            // publish.
            var hooks = indicationHooks.Values.ToList();
            if (hooks.Count == 0)
                return;

            // run hooks in the background, do not wait until they complete
            ThreadPool.QueueUserWorkItem(x => RunIndicationHooks(hooks, indicationType, indicationProperties, sourceInstanceProperties));
        }

        /// <summary>
        /// Each hook is isolated, so one that throws does not stop the others. Hooks share the same
        /// property bags, possibly while the send is still using them.
        /// </summary>
        private static void RunIndicationHooks(IEnumerable<IndicationHook> hooks, string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            foreach (var feedHook in hooks)
            {
                try
                {
                    feedHook(indicationType, indicationProperties, sourceInstanceProperties);
                }
                catch (Exception ex)
                {
                    // GetType() here gives the delegate type, not the hook's name.
                    log.Error(String.Format("Error executing indication hook {0}", feedHook.GetType()), ex);
                }
            }
        }

    }
}
