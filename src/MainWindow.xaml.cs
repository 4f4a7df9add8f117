using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Ixtelin.Synapse3
{
    /// <summary>
    /// The headset settings page. Its view model runs until the window closes.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly OdessaT2ViewModel.OdessaT2ViewModel viewModel;

        public MainWindow()
        {
            InitializeComponent();
            viewModel = new OdessaT2ViewModel.OdessaT2ViewModel(SynchronizationContext.Current);
            viewModel.SetBusyCheckBox(BusyCheckBox);
            DataContext = viewModel;
            Closed += (sender, e) => viewModel.UnLoadedCommand.Execute(null);
        }

        /// <summary>
        /// Enter renames the selected profile to the box's text. Escape tells the view model first,
        /// so the edit is dropped.
        /// </summary>
        private void RenameBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                viewModel.IsEscapeKey = true;
            }
            if (e.Key == Key.Enter || e.Key == Key.Escape)
            {
                viewModel.EditProfileCommand.Execute(RenameBox.Text);
            }
        }
    }
}
