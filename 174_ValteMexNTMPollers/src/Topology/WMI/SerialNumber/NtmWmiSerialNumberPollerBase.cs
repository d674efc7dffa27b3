/*
 * Reads a serial number and a service tag from the WMI class and namespace chosen by a subclass
 * and returns them in an NtmSerialNumberResult. The constructor fixes the two property names, and
 * DoPoll reads each through ReadWmiPropertyValue.
 */
using ValteMex.NTM.Pollers.Topology.Results;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.WMI;

namespace ValteMex.NTM.Pollers.Topology.WMI.SerialNumber
{
    public abstract class NtmWmiSerialNumberPollerBase : NtmWmiPollerBase
    {
        protected string _wmiServiseTagName;

        public NtmWmiSerialNumberPollerBase()
        {
            this._wmiObjectName = "SerialNumber";
            this._wmiServiseTagName = "Tag";
        }

        protected override PollerResultBase CreateResultInstance()
        {
            return new NtmSerialNumberResult();
        }

        protected override PollerResultBase DoPoll(PollerSettingsBase pollerSettings)
        {
            this.LogPoll();

            var result = new NtmSerialNumberResult();
            result.Outcome = ResultState.Failed;
            result.SerialNumber = this.ReadWmiPropertyValue(this._wmiRootNameSpace, this._wmiClass, this._wmiObjectName);
            result.ServiceTag = this.ReadWmiPropertyValue(this._wmiRootNameSpace, this._wmiClass, this._wmiServiseTagName);
            // Success is set even when either read came back empty; an exception from a read
            // leaves the method without returning a result.
            result.Outcome = ResultState.Success;
            return result;
        }
    }
}
