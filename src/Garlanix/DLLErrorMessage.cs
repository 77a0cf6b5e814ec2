/*
 * Turns a failure status reported by the native library into the user's text, by casting the
 * integer to DLL_STATE and looking up the matching STRING through Strings.Get. Any value with no
 * case of its own, including a success status, falls to the default and gives the unknown-error
 * text rather than null or an exception.
 */
namespace Garlanix
{
    public static class DLLErrorMessage
    {
        /// <summary>
        /// The text for a failure status of DLL_STATE.
        /// </summary>
        public static string FromErrorCode(int code)
        {
            // The cast accepts any int, whether or not it names a member, so an unexpected code
            // still reaches the switch and ends in default.
            switch ((DLL_STATE)code)
            {
                case DLL_STATE.PROCESS_KILL_FAILURE:
                    return Strings.Get(STRING.UNINSTALLER_ERROR_PROCESS_KILL);
                case DLL_STATE.SERVICE_REMOVAL_FAILURE:
                    return Strings.Get(STRING.UNINSTALLER_ERROR_SERVICE_REMOVAL);
                case DLL_STATE.FILE_DELETION_FAILURE:
                    return Strings.Get(STRING.UNINSTALLER_ERROR_FILE_DELETION);
                case DLL_STATE.FOLDER_DELETION_FAILURE:
                    return Strings.Get(STRING.UNINSTALLER_ERROR_FOLDER_DELETION);
                case DLL_STATE.PRODUCT_REMOVAL_FAILURE:
                    return Strings.Get(STRING.UNINSTALLER_ERROR_PRODUCT_REMOVAL);
                // The last two failures come from the update step and use UPDATER texts; the
                // others use UNINSTALLER texts.
                case DLL_STATE.DEPOT_INSTALLATION_FAILURE:
                    return Strings.Get(STRING.UPDATER_ERROR_INSTALL_DEPOT);
                case DLL_STATE.COULD_NOT_LOAD_INSTALL:
                    return Strings.Get(STRING.UPDATER_ERROR_LOAD_INSTALLATION);
                default:
                    return Strings.Get(STRING.UNINSTALLER_ERROR_UNKNOWN);
            }
        }
    }
}
