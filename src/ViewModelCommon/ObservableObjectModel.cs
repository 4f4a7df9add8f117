using System.ComponentModel;

namespace Ixtelin.Synapse3.ViewModelCommon
{
    /// <summary>
    /// Base of the bindable models: raises PropertyChanged for the name it is given.
    /// </summary>
    public class ObservableObjectModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The type argument names the property's type; only the name is raised.
        /// </summary>
        protected void OnPropertyChanged<T>(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
