/*
 * Lets a reporter implement only the ratio overload, because the step overload turns steps into a
 * ratio.
 */
namespace ValteMex.Packaging.Core
{
    using ValteMex.Packaging.Contract;

    public abstract class ProgressReporterBase : IProgressReporter
    {
        public abstract void OnProgress(OperationType operation, string item, float completionRatio);

        public void OnProgress(OperationType operation, string item, int currentZeroBased, int numSteps)
        {
            // Zero steps gives 0 and avoids dividing by zero. The float cast avoids integer
            // division: step 4 of 5 gives 0.8, not 0.
            this.OnProgress(operation, item, numSteps == 0 ? 0 : (float)currentZeroBased / numSteps);
        }
    }
}
