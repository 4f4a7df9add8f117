using System;
using System.Windows.Input;

namespace Ixtelin.Synapse3.ViewModelCommon
{
    /// <summary>
    /// A command that can always run and passes its parameter on to the action.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        public RelayCommand(Action<object> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }
}
