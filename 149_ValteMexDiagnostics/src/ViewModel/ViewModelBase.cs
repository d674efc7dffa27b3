using System.ComponentModel;

namespace ValteMex.Diagnostics.ViewModel
{
    /// <summary>
    /// Base of the pages and items bound by the views: raises PropertyChanged by property name.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
