/*
 * Lazily caches a brand name and cancels the end of a user session while PowerEvents.ShouldLock is
 * true, handing the ending to PowerEvents.
 */
using System.Windows;

namespace Garlanix
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private string _brand = null;
        public string Brand
        {
            get
            {
                // Fetched on first read only, then reused.
                if (_brand == null)
                {
                    _brand = Utils.GetBrandName();
                }
                return _brand;
            }
        }

        public App()
        {
            InitializeComponent();
        }

        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            Utils.Log("PowerEvents: End of user session detected");
            if (PowerEvents.ShouldLock)
            {
                // Cancelling keeps the session open, and PowerEvents then handles the deferred
                // ending.
                e.Cancel = true;
                PowerEvents.DeferSessionEnding();
            }
        }
    }
}
