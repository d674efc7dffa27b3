/*
 * Holds at most one cancellation source for a long-running action. Each new action cancels and
 * disposes the previous source before issuing a fresh token, and Cancel or Dispose ends the
 * current one.
 */
using System.Threading;

namespace ValteMex.Administration.CentralizedUpgrade
{
    public sealed class CentralizedUpgradeLongRunningAction : ICentralizedUpgradeLongRunningAction
    {
        private CancellationTokenSource cancellationTokenSource;

        public void Cancel()
        {
            if (cancellationTokenSource != null)
            {
                cancellationTokenSource.Cancel();
                cancellationTokenSource.Dispose();
                // Nulling the field makes repeated Cancel or Dispose calls no-ops.
                cancellationTokenSource = null;
            }
        }

        public CancellationToken CreateNewAction()
        {
            Cancel();
            cancellationTokenSource = new CancellationTokenSource();

            return cancellationTokenSource.Token;
        }

        public void Dispose()
        {
            Cancel();
        }
    }
}
