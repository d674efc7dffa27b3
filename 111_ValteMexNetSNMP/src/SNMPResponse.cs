/*
 * An SNMP response whose Duration reads and writes the tick count of the inherited request's
 * Duration. Clone copies it through the base copy constructor.
 */
using System;

namespace ValteMex.Net.SNMP
{
	#region Response Class
    public class SNMPResponse : SNMPRequestBase
	{
		#region Constructor
		public SNMPResponse() { }
		public SNMPResponse(SNMPResponse response) : base(response) {
		}
		~SNMPResponse() {}
		#endregion

		#region Properties
        public TimeSpan Duration
		{
			get { return TimeSpan.FromTicks(request.Duration.Ticks); }
			set { request.Duration.Ticks = value.Ticks; }
		}
		#endregion

		#region Methods
		public SNMPResponse Clone() { return new SNMPResponse(this); }
		#endregion        
	}
	#endregion
}
