using System.Collections.Generic;
using ValteMex.Diags.Extensions.Common;

namespace ValteMex.Diagnostics.ViewModel
{
    /// <summary>
    /// One task of a group; selecting it sets the task's ShouldExecute. CategoryTag is the group's
    /// description, which the saved selection stores beside the task's.
    /// </summary>
    internal class TaskViewModel : ViewModelBase
    {
        private readonly ITask _task;

        public TaskViewModel(ITask task, string categoryTag)
        {
            _task = task;
            CategoryTag = categoryTag;
        }

        public string Description { get { return _task.Description; } }

        public string CategoryTag { get; }

        public IList<string> CategoryNames { get { return _task.Categories; } }

        public bool EnabledOnThisPlatform { get { return _task.EnabledOnThisPlatform; } }

        public bool ShouldExecute
        {
            get { return _task.ShouldExecute; }
            set
            {
                _task.ShouldExecute = value;
                OnPropertyChanged("ShouldExecute");
            }
        }
    }
}
