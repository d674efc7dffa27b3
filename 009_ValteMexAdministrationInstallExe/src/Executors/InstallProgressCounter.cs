using System.Linq;
using Microsoft.Deployment.WindowsInstaller;
using ValteMex.Administration.Contract.ObjectModel;

namespace ValteMex.Administration.InstallExecutor.Executors
{
    /// <summary>
    /// Turns Windows Installer progress messages into one value from 0 to 1 spread evenly across
    /// the stages.
    /// </summary>
    public class InstallProgressCounter
    {
        private enum ProgressType
        {
            MasterProgressReset = 0,
            ActionInfo = 1,
            ProgressReport = 2,
            ProgressTotalAdditionType = 3
        };

        private int _total;
        private int _completed;
        private int _step;

        private bool _moveForward;
        private bool _enableActionData;
        private int _progressPhase;

        private readonly int _totalStages;
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallProgressCounter"/> class with default 2 progress stages
        /// </summary>
        /// <seealso cref="InstallProgressCounter(int)"/>
        public InstallProgressCounter() : this(2) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallProgressCounter"/> class.
        /// Progress stages number is calculated based on installation workflow type.
        /// </summary>
        /// <param name="installationWorkflow"><see cref="InstallationWorkflow"/> type used to calculate number of progress stages</param>
        /// <seealso cref="InstallProgressCounter(int)"/>
        public InstallProgressCounter(InstallationWorkflow installationWorkflow) : this(installationWorkflow == InstallationWorkflow.Upgrade ? 5 : 2) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallProgressCounter"/> class.
        /// </summary>
        /// <param name="totalStages">Total number of progress stages</param>
        /// <seealso cref="InstallationWorkflow"/>
        /// <seealso cref="InstallProgressCounter(InstallationWorkflow)"/>
        public InstallProgressCounter(int totalStages)
        {
            _totalStages = totalStages;
        }

        /// <summary>
        /// Gets the latest total progress value (from 0.00 to 1.00).
        /// </summary>
        public double Progress { get; private set; }


        /// <summary>
        /// Processes MSI installer progress message
        /// </summary>
        /// <param name="messageType">Type of the subscribed MSI installer message.</param>
        /// <param name="messageRecord">MSI message record data</param>
        public void ProcessMessage(InstallMessage messageType, Record messageRecord)
        {
            switch (messageType)
            {
                case InstallMessage.Progress:
                    ProcessProgressMessage(messageRecord);
                    break;
                // While ActionData is enabled, each message moves progress by the step from the
                // last ActionInfo, backward when the phase runs in reverse.
                case InstallMessage.ActionData when _enableActionData:
                    if (_moveForward)
                    {
                        _completed += _step;
                    }
                    else
                    {
                        _completed -= _step;
                    }

                    UpdateProgress();
                    break;
                // The next action start ends the stepping until another ActionInfo turns it on.
                case InstallMessage.ActionStart when _enableActionData:
                    _enableActionData = false;
                    break;
            }
        }

        private void ProcessProgressMessage(Record progressRecord)
        {
            // Records with no fields carry no progress type and are ignored.
            if (progressRecord == null || progressRecord.FieldCount == 0)
            {
                return;
            }

            var fieldCount = progressRecord.FieldCount;
            switch (progressRecord.GetInteger(1))
            {
                case (int)ProgressType.MasterProgressReset:
                    if (!UpdateOnMasterProgressReset(progressRecord, fieldCount))
                    {
                        return;
                    }
                    UpdateProgress();
                    break;
                case (int)ProgressType.ActionInfo:
                    UpdateOnActionInfo(progressRecord, fieldCount);
                    break;
                case (int)ProgressType.ProgressReport:
                    if (UpdateOnProgressReport(progressRecord, fieldCount))
                    {
                        return;
                    }
                    UpdateProgress();
                    break;
                case (int)ProgressType.ProgressTotalAdditionType:
                    // Extends the total of the current phase without changing completed work.
                    _total += progressRecord.GetInteger(2);
                    break;
                default:
                    return;
            }
        }

        private bool UpdateOnProgressReport(Record progressRecord, int fieldCount)
        {
            // Returns true to skip the update: there is no amount, no total to divide by, or no
            // reset has been seen yet.
            if (fieldCount < 2 || _total == 0 || _progressPhase == 0)
            {
                return true;
            }

            if (_moveForward)
            {
                _completed += progressRecord.GetInteger(2);
            }
            else
            {
                _completed -= progressRecord.GetInteger(2);
            }

            return false;
        }

        private void UpdateOnActionInfo(Record progressRecord, int fieldCount)
        {
            if (fieldCount < 3)
            {
                return;
            }

            // A zero in field 3 means this action sends no increments, so ActionData stops moving
            // progress.
            if (progressRecord.GetInteger(3) == 0)
            {
                _enableActionData = false;

                return;
            }

            _enableActionData = true;
            _step = progressRecord.GetInteger(2);
        }

        private bool UpdateOnMasterProgressReset(Record progressRecord, int fieldCount)
        {
            if (fieldCount < 4)
            {
                return false;
            }

            // Each reset starts a new stage; the stage number picks the offset in UpdateProgress.
            _progressPhase++;

            _total = progressRecord.GetInteger(2);

            // Optimizing progress counter.
            if (_progressPhase == 1) //if _progressPhase == 1 we are at the start of MSIexec installation
            {
                _total += 50; //artificial value to improve behavior of progress bar - earlier moved to value > 5% (initial movement)
            }

            // Field 3 set to zero means forward progress; otherwise completed counts down from the
            // total.
            _moveForward = progressRecord.GetInteger(3) == 0;

            // _total + 50 to show that installation process is doing something when progress bar exceeded 99%
            _completed = _moveForward ? 0 : _total;
            _enableActionData = false;

            return true;
        }

        private void UpdateProgress()
        {
            if (_progressPhase < 1 || _total == 0)
            {
                Progress = 0.0;

                return;
            }

            // Stages beyond the expected count show full progress instead of going over 1.
            if (_progressPhase > _totalStages)
            {
                Progress = 1.0;

                return;
            }

            var oneUnitWeight = 1.0 / _totalStages;
            var progressPhaseOffset = (_progressPhase - 1) * oneUnitWeight;

            // Completed is capped at total. For example, with 2 stages, phase 2, 30 of 120 gives
            // 0.5 * 0.25 + 0.5 = 0.625.
            Progress = oneUnitWeight * System.Math.Min(_completed, _total) / _total + progressPhaseOffset;
        }
    }
}
