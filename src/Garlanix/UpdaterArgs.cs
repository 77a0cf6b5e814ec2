/*
 * Immutable event data the updater hands to the window: the state that decides whether it closes,
 * a percentage, and the step or error text shown.
 */
using System;

namespace Garlanix
{
    public class UpdaterArgs : EventArgs
    {
        public UPDATE_STATE State { get; }
        /// <summary>
        /// From 0 to 100.
        /// </summary>
        public float Progress { get; }
        public string Message { get; }

        public UpdaterArgs(UPDATE_STATE state, float progress, string message)
        {
            State = state;
            Progress = progress;
            Message = message;
        }
    }
}
