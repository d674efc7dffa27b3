/*
 * Reports indications through an assigned reporter when one is set, and otherwise through a
 * publisher created with the instance. Each failure from either path is logged and then either
 * swallowed or rethrown, depending on ThrowErrors.
 */
using ValteMex.Orion.Collector.Plugins;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.InformationService.Contract2.PubSub;
using ValteMex.Logging;
using System;
using ValteMex.InformationService.Contract2;

namespace ValteMex.Orion.Collector.Plugins.PubSub
{
    public class Publisher
    {
        public IIndicationReporter Reporter { get; set; }

        private readonly IndicationPublisher publisher;

        /// <summary>
        /// Static, so it controls rethrowing for every Publisher instance at once.
        /// </summary>
        public static bool ThrowErrors { get; set; }

        private static Log log = new Log();

        public Publisher()
        {
            publisher = IndicationPublisher.CreateV3();
        }

        public void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties, IIndicationReporter reporter)
        {
            // This check is outside the try, so a null reporter throws even when ThrowErrors is
            // false.
            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            try
            {
                reporter.ReportIndication(indicationType, indicationProperties, sourceInstanceProperties);
            }
            catch (Exception ex)
            {
                log.ErrorFormat("Publisher.ReportIndication - {0}", ex);
                if (ThrowErrors)
                {
                    throw;
                }
            }
        }

        public void ReportIndication(string indicationType, PropertyBag indicationProperties, PropertyBag sourceInstanceProperties)
        {
            // The Reporter property takes precedence; the internal publisher is used only while it
            // is null.
            if (Reporter == null)
            {
                try
                {
                    publisher.ReportIndication(indicationType, indicationProperties, sourceInstanceProperties);
                }
                catch (Exception ex)
                {
                    log.ErrorFormat("Publisher.ReportIndication - {0}", ex);
                    if (ThrowErrors)
                    {
                        throw;
                    }
                }
            }
            else
            {
                this.ReportIndication(indicationType, indicationProperties, sourceInstanceProperties, this.Reporter);
            }
        }
        /// <summary>
        /// Indication properties are filled from IndicationHelper, and the call then follows the
        /// same reporter-or-publisher choice.
        /// </summary>
        public void ReportIndication(string indicationType, PropertyBag sourceInstanceProperties)
        {
            ReportIndication(indicationType, IndicationHelper.GetIndicationProperties(), sourceInstanceProperties);
        }
    }
}
