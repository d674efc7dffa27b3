using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ValteMex.Diagnostics.ViewModel
{
    /// <summary>
    /// A group or category of tasks: ShouldExecute is true when every task is selected, false when
    /// none is and null otherwise; setting it selects or clears every task. A change of any of its
    /// tasks raises ActiveTasksCount.
    /// </summary>
    internal abstract class TaskContainerViewModel : ViewModelBase
    {
        protected TaskContainerViewModel(string description, IEnumerable<TaskViewModel> tasks)
        {
            Description = description;
            Tasks = tasks.ToList();
            foreach (var task in Tasks)
                task.PropertyChanged += task_PropertyChanged;
        }

        public string Description { get; }

        public IList<TaskViewModel> Tasks { get; }

        public bool? ShouldExecute
        {
            get
            {
                if (Tasks.All(t => t.ShouldExecute))
                    return true;
                if (Tasks.Any(t => t.ShouldExecute))
                    return null;
                return false;
            }
            set
            {
                foreach (var task in Tasks)
                    task.ShouldExecute = value == true;
            }
        }

        private void task_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("ShouldExecute");
            OnPropertyChanged("ActiveTasksCount");
        }
    }

    internal class TaskGroupViewModel : TaskContainerViewModel
    {
        public TaskGroupViewModel(Extensions.ITaskGroup group)
            : base(group.Description, group.Tasks.Where(t => !t.IsHidden).Select(t => new TaskViewModel(t, group.Description)))
        {
        }
    }

    internal class TaskCategoryViewModel : TaskContainerViewModel
    {
        public TaskCategoryViewModel(string description, IEnumerable<TaskViewModel> tasks)
            : base(description, tasks)
        {
        }
    }
}
