/*
 * Ignores every progress report; Instance gives one shared reporter for callers that need one but
 * show no progress.
 */
namespace ValteMex.Packaging.Core
{
    using ValteMex.Packaging.Contract;

    public class NullProgressReporter : ProgressReporterBase
    {
	    public static NullProgressReporter Instance { get; } = new NullProgressReporter();

        #region implemented abstract members of ProgressReporterBase

        public override void OnProgress(OperationType operation, string item, float completionRatio)
        {
        }

        #endregion
    }
}
