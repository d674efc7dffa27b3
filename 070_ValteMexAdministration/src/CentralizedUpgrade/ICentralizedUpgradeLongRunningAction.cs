using System;
using System.Threading;

namespace ValteMex.Administration.CentralizedUpgrade
{
    /// <summary>
    /// Only one action is live at a time; disposing should cancel it.
    /// </summary>
    public interface ICentralizedUpgradeLongRunningAction : IDisposable
    {
        /// <summary>
        /// Stop current action and cancel any associated async operation
        /// </summary>
        void Cancel();

        /// <summary>
        /// Cancel current action and create a new <see cref="CancellationToken"/>
        /// </summary>
        CancellationToken CreateNewAction();
    }
}
