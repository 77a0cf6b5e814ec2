using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Garlanix
{
    public static class PowerEvents
    {
        /// <summary>
        /// True while a PowerEventsGuard is held: the end of the user's session is then held back.
        /// </summary>
        public static bool ShouldLock { get; internal set; }

        /// <summary>
        /// The operation of the guard last taken.
        /// </summary>
        internal static OperationType Operation { get; set; }

        [DllImport("user32.dll")]
        private static extern bool ShutdownBlockReasonCreate(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] string reason);

        /// <summary>
        /// Tells Windows, for the main window, why the end of the session is held back.
        /// </summary>
        public static void DeferSessionEnding()
        {
            STRING reason;
            switch (Operation)
            {
                case OperationType.INSTALL:
                    reason = STRING.INSTALLER_POWER_EVENT_INSTALL;
                    break;
                case OperationType.UNINSTALL:
                    reason = STRING.INSTALLER_POWER_EVENT_UNINSTALL;
                    break;
                default:
                    reason = STRING.INSTALLER_POWER_EVENT_UPDATE;
                    break;
            }
            ShutdownBlockReasonCreate(new WindowInteropHelper(Application.Current.MainWindow).Handle, Strings.Get(reason));
        }
    }

    /// <summary>
    /// Holds the end of the user's session back from its creation until it is disposed.
    /// </summary>
    public sealed class PowerEventsGuard : IDisposable
    {
        public PowerEventsGuard(OperationType operation)
        {
            PowerEvents.Operation = operation;
            PowerEvents.ShouldLock = true;
        }

        public void Dispose()
        {
            PowerEvents.ShouldLock = false;
        }
    }
}
