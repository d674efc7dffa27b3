/*
 * SNMP poller that probes a device with a list of OIDs, starting with PrtGeneralConfigChanges plus
 * any extras, and reports success as soon as one OID answers.
 */
using System.Collections.Generic;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NTM.Pollers.Roles.Printer
{
    public class PrinterPoller : SnmpPollerBase
    {
        public const string PollerType = "N.Roles.SNMP.Printer";

        protected List<string> OIDs;

        public PrinterPoller()
        {
            OIDs = new List<string>
                       {
                           OIDS.Roles.Printer.PrtGeneralConfigChanges
                       };
        }

        /// <summary>
        /// Extra OIDs are appended after the default one, so they are tried only if it fails.
        /// </summary>
        public PrinterPoller(IEnumerable<string> additionalOids) : this()
        {
            OIDs.AddRange(additionalOids);
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new PrinterPollerResult();
        }

        public override PollerDescription Description
        {
            get
            {
                return new PollerDescription {ResultType = typeof (PrinterPollerResult).Name, PollerType = PollerType};
            }
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            PollerResultBase result = CreateResultInstance();

            // Each OID that throws SnmpResponseException records NonAvailable with its error
            // number, so when none answer the result carries the last failure; other exception
            // types reach the caller.
            foreach (var oid in OIDs)
            {
                try
                {
                    GetOid(oid);

                    result.Outcome = ResultState.Success;
                    result.Error = new ResultError(0);
                    break;
                } catch (SnmpResponseException e)
                {
                    result.Outcome = ResultState.NonAvailable;
                    result.Error = new ResultError(e.ErrorNumber);
                }
            }
            return result;
        }
    }
}
