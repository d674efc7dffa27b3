using System.Collections.Generic;
using ValteMex.Orion.Core.Common.Models;

namespace ValteMex.Orion.Core.Common.Interfaces
{
	/// <summary>
	/// Message ids are long values, matching the id width used by the message store.
	/// </summary>
	public interface ISyslogTrapMessageCenterService
	{
		/// <summary>
		/// Simple ping operation to know if SyslogTrapMessageCenter is running.
		/// </summary>
		string Ping();

        /// <summary>
        /// Clear messages in Db if they aren't acknowledge already.
        /// </summary>
        void ClearMessages(List<long> msgIDs);

        /// <summary>
        /// If user uncheck previously checked clear. This API update it in DB.
        /// </summary>
        void UnClearMessages(List<long> msgIDs);

        /// <summary>
        /// Informs about trap acknowledging.
        /// </summary>
        void AcknowledgeTraps(List<long> trapIDs);
    }
}
