/*
 * Drives an update through native functions bound at runtime from garlanix_installer_shared.dll
 * and reports it through UpdateEvent. Initialize must run before an Updater is constructed,
 * because the constructor registers its status callback through one of the bound delegates. Run
 * starts uninstall and then update on a background task, and it also starts a 200 ms timer. Both
 * the native status callback and the timer ticks feed ProcessProgress. ProcessProgress moves onto
 * the constructing thread's dispatcher, maps the native state and progress fraction to an overall
 * percentage and message, and raises the event.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Runtime.InteropServices;

namespace Garlanix
{
    public class Updater
    {
        public delegate bool uninstallDelegate();
        public static uninstallDelegate uninstall;

        public delegate bool updateDelegate();
        public static updateDelegate update;
        
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void UpdateCallback(int status);
        /// <summary>
        /// Held in a field so the delegate passed to native code stays referenced and is not
        /// garbage collected while native code may still call it.
        /// </summary>
        private UpdateCallback _callback;

        public delegate void set_update_status_callbackDelegate([MarshalAs(UnmanagedType.FunctionPtr)] UpdateCallback callback);
        public static set_update_status_callbackDelegate set_update_status_callback;

        public delegate float get_update_progressDelegate();
        public static get_update_progressDelegate get_update_progress;

        /// <summary>
        /// Binds all four native entry points. Any exception is logged and reported as false, and
        /// delegates bound before the failure stay set.
        /// </summary>
        public static bool Initialize()
        {
            try
            {
                uninstall = Core.GetDLLFunction<uninstallDelegate>("garlanix_installer_shared.dll", "uninstall");
                update = Core.GetDLLFunction<updateDelegate>("garlanix_installer_shared.dll", "update");
                set_update_status_callback = Core.GetDLLFunction<set_update_status_callbackDelegate>("garlanix_installer_shared.dll", "set_status_callback");
                get_update_progress = Core.GetDLLFunction<get_update_progressDelegate>("garlanix_installer_shared.dll", "get_progress");
            }
            catch (Exception ex)
            {
                Utils.Log("Installer::Initialize failed with error -> " + ex.Message);
                return false;
            }

            return true;
        }

        public delegate void UpdaterEventHandler(object sender, UpdaterArgs args);
        public event UpdaterEventHandler UpdateEvent;

        /// <summary>
        /// Created in the constructor, started by Run, and stopped once a status of zero or below
        /// is processed.
        /// </summary>
        private DispatcherTimer _updatesPollingTimer;
        // The dispatcher of the constructing thread. Native callbacks arrive on the update task's
        // thread, whose own dispatcher never runs.
        private Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private object _progressUpdateLock = new object();

        public Updater()
        {
            // Polls every 200 ms so progress moves between status callbacks, until a final status.
            // The timer ticks on the dispatcher of the thread that constructs the Updater.
            _updatesPollingTimer = new DispatcherTimer();
            _updatesPollingTimer.Tick += new EventHandler(UpdateProgress);
            _updatesPollingTimer.Interval = new TimeSpan(0, 0, 0, 0, 200);

            // Runs on the native caller's thread. It records the status for the polling timer and
            // reports at once with the current progress.
            this._callback = new UpdateCallback((int status) =>
            {
                Utils.Log(string.Format("Updater callback: Status update: {0}", status));

                this._lastStatus = status;
                
                ProcessProgress(status, get_update_progress());
            });

            set_update_status_callback(_callback);
        }

        private int _lastStatus;
        public void Run()
        {
            // Reset so that ticks firing before the first native callback report the initializing
            // step.
            _lastStatus = (int)DLL_STATE.INITIALIZING;

            Task t = new Task(() =>
            {
                // The guard covers both native calls, so uninstall and then update run inside one
                // scope.
                using (new PowerEventsGuard(OperationType.UPDATE))
                {
                    uninstall();
                    update();
                }
            });

            t.Start();
            _updatesPollingTimer.Start();
        }

        private void UpdateProgress(object sender, EventArgs e)
        {
            // Re-reports the last native status with fresh progress, so the bar moves between
            // callbacks.
            ProcessProgress(_lastStatus, get_update_progress());
        }

        private void ProcessProgress(int status, float progress)
        {
            _dispatcher.BeginInvoke(new Action(() =>
            {
                // Serializes handling of the updates queued from both sources.
                lock (_progressUpdateLock)
                {
                    UpdaterArgs args;

                    // A final status ends the polling, so its event is not raised again on each tick.
                    if (status <= 0)
                    {
                        _updatesPollingTimer.Stop();
                    }

                    // Check for error
                    if (status < 0)
                    {
                        // Errors are reported at 100 percent, with a message built from the
                        // negative status code.
                        args = new UpdaterArgs(UPDATE_STATE.ERROR, 100.0f, DLLErrorMessage.FromErrorCode(status));
                        UpdateEvent(this, args);
                    }

                    // If progress runs from 0 to 1, each step fills its own band of the overall
                    // percentage: 0–5, 5–10, 10–45, 45–50 and 50–90. For example,
                    // UNINSTALLING_SOFTWARE at progress 0.5 gives 10 + (int)(0.5 * 35) = 10 + 17 =
                    // 27. A status that matches no case raises no event from this switch.
                    switch ((DLL_STATE)status)
                    {
                        case DLL_STATE.INITIALIZING:
                            args = new UpdaterArgs(UPDATE_STATE.INITIALIZING, (int)(progress * 5), Strings.Get(STRING.INSTALLER_STEP_INITIALIZE));
                            UpdateEvent(this, args);
                            break;
                        case DLL_STATE.STOPPING_PROCESSES:
                            args = new UpdaterArgs(UPDATE_STATE.STOPPING_PROCESSES, 5 + (int)(progress * 5), Strings.Get(STRING.UPDATER_STEP_STOP_PROCESSES));
                            UpdateEvent(this, args);
                            break;
                        case DLL_STATE.UNINSTALLING_SOFTWARE:
                            args = new UpdaterArgs(UPDATE_STATE.REMOVING_CURRENT_INSTALLATION, 10 + (int)(progress * 35), Strings.Get(STRING.UPDATER_STEP_REMOVING_CURRENT_INSTALLATION));
                            UpdateEvent(this, args);
                            break;
                        case DLL_STATE.PROMOTE_NEW_BUILD:
                            args = new UpdaterArgs(UPDATE_STATE.PROMOTE_NEW_BUILD, 45 + (int)(progress * 5), Strings.Get(STRING.UPDATER_STEP_PROMOTE_BUILD));
                            UpdateEvent(this, args);
                            break;
                        case DLL_STATE.INSTALL_NEW_VERSION:
                            args = new UpdaterArgs(UPDATE_STATE.COPYING_NEW_INSTALLATION, 50 + (int)(progress * 40), Strings.Get(STRING.UPDATER_STEP_INSTALL_NEW_VERSION));
                            UpdateEvent(this, args);
                            break;
                        // Terminal outcomes are reported at 100 with an empty message.
                        case DLL_STATE.SUCCESS:
                            args = new UpdaterArgs(UPDATE_STATE.SUCCESS, 100.0f, "");
                            UpdateEvent(this, args);
                            break;

                        case DLL_STATE.DEPOT_INSTALLATION_FAILURE:
                            args = new UpdaterArgs(UPDATE_STATE.DEPOT_INSTALLATION_FAILURE, 100.0f, "");
                            UpdateEvent(this, args);
                            break;

                        case DLL_STATE.COULD_NOT_LOAD_INSTALL:
                            args = new UpdaterArgs(UPDATE_STATE.COULD_NOT_LOAD_INSTALLATION, 100.0f, "");
                            UpdateEvent(this, args);
                            break;
                    }

                    Utils.Log(string.Format("Updater progress: Status: {0} / Progress: {1}", status, progress));
                }
            }));
        }
    }
}
