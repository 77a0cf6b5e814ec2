using System.Windows;

namespace Garlanix
{
    /// <summary>
    /// Shows the update's current step and progress, and closes when it ends.
    /// </summary>
    public partial class MainWindow : Window
    {
        private Updater _updater;
        // A timer tick queued before the final status can repeat SUCCESS or ERROR, and the update's
        // later statuses still follow an ERROR.
        private bool _finished;

        public MainWindow()
        {
            InitializeComponent();
            Title = ((App)Application.Current).Brand;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Updater.Initialize())
            {
                MessageBox.Show(this, Strings.Get(STRING.INSTALLER_ERROR_DLL_LOADING), Strings.Get(STRING.INSTALLER_MODAL_TITLE_INIT_FAILED), MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return;
            }

            // Created here, so that its timer ticks on this window's thread.
            _updater = new Updater();
            _updater.UpdateEvent += Updater_UpdateEvent;
            _updater.Run();
        }

        private void Updater_UpdateEvent(object sender, UpdaterArgs args)
        {
            if (_finished)
            {
                return;
            }
            StepText.Text = args.Message;
            StepProgress.Value = args.Progress;

            if (args.State == UPDATE_STATE.SUCCESS)
            {
                _finished = true;
                Close();
            }
            else if (args.State == UPDATE_STATE.ERROR)
            {
                _finished = true;
                MessageBox.Show(this, args.Message, Strings.Get(STRING.INSTALLER_MODAL_TITLE_UPDATE_ERROR), MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
            }
        }
    }
}
