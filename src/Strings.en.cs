/*
 * Builds the table Strings.Get reads: an outer dictionary keyed by culture name holding, for "en",
 * a map from STRING to its English text. The entries cover the update steps, the failure texts
 * DLLErrorMessage picks, the reasons given while the end of a session is held back, and the titles
 * of the window's message boxes. A STRING with no entry, such as INSTALLER_GENERIC_QUIT, gives
 * null from Get rather than an exception, as TextTests checks.
 */
using System.Collections.Generic;

internal static partial class Strings
{
    /// <summary>
    /// A static constructor runs once, before the first use of any Strings member, so Get never
    /// reads an unfilled table.
    /// </summary>
    static Strings()
    {
        // Under a culture such as "de-DE", TextTests expects the English text from this table.
        _dict = new Dictionary<string, Dictionary<STRING, string>>
        {
            {
                "en", new Dictionary<STRING, string>
                {
                    { STRING.INSTALLER_STEP_INITIALIZE, "Initializing..." },
                    { STRING.UPDATER_STEP_STOP_PROCESSES, "Stopping running processes..." },
                    { STRING.UPDATER_STEP_REMOVING_CURRENT_INSTALLATION, "Removing the current version..." },
                    { STRING.UPDATER_STEP_PROMOTE_BUILD, "Preparing the new version..." },
                    { STRING.UPDATER_STEP_INSTALL_NEW_VERSION, "Installing the new version..." },

                    { STRING.UNINSTALLER_ERROR_PROCESS_KILL, "A running process could not be stopped." },
                    { STRING.UNINSTALLER_ERROR_SERVICE_REMOVAL, "A service could not be removed." },
                    { STRING.UNINSTALLER_ERROR_FILE_DELETION, "A file could not be deleted." },
                    { STRING.UNINSTALLER_ERROR_FOLDER_DELETION, "A folder could not be deleted." },
                    { STRING.UNINSTALLER_ERROR_PRODUCT_REMOVAL, "The current version could not be removed." },
                    { STRING.UPDATER_ERROR_INSTALL_DEPOT, "The new version could not be installed." },
                    { STRING.UPDATER_ERROR_LOAD_INSTALLATION, "The new version could not be read." },
                    { STRING.UNINSTALLER_ERROR_UNKNOWN, "An unknown error occurred." },

                    { STRING.INSTALLER_POWER_EVENT_INSTALL, "An installation is in progress." },
                    { STRING.INSTALLER_POWER_EVENT_UPDATE, "An update is in progress." },
                    { STRING.INSTALLER_POWER_EVENT_UNINSTALL, "An uninstallation is in progress." },

                    { STRING.INSTALLER_ERROR_DLL_LOADING, "The installer library could not be loaded." },
                    { STRING.INSTALLER_MODAL_TITLE_INIT_FAILED, "Initialization failed" },
                    { STRING.INSTALLER_MODAL_TITLE_UPDATE_ERROR, "Update failed" },
                }
            },
        };
    }
}
