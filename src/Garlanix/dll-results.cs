/*
 * Status codes for uninstall and update runs, plus the kind of operation; each status enum numbers
 * its values differently.
 */
namespace Garlanix {
    /// <summary>
    /// Negative values are failures, zero is success, positive values are progress steps.
    /// </summary>
    public enum DLL_STATE {
        COULD_NOT_LOAD_INSTALL = -7,
        DEPOT_INSTALLATION_FAILURE = -6,
        PRODUCT_REMOVAL_FAILURE = -5,
        FOLDER_DELETION_FAILURE = -4,
        FILE_DELETION_FAILURE = -3,
        SERVICE_REMOVAL_FAILURE = -2,
        PROCESS_KILL_FAILURE = -1,
        SUCCESS = 0,
        INITIALIZING = 1,
        UNINSTALLING_SOFTWARE = 2,
        REMOVING_FILES = 3,
        REMOVING_EXTRA_FILES = 4,
        STOPPING_PROCESSES = 5,
        PROMOTE_NEW_BUILD = 6,
        INSTALL_NEW_VERSION = 7,
    };

    /// <summary>
    /// Success is 1 and a single ERROR value of 2 covers all failures; steps start at 3.
    /// </summary>
    public enum UNINSTALL_STATE {
        SUCCESS = 1,
        ERROR = 2,
        INITIALIZING = 3,
        STOPPING_PROCESSES = 4,
        UNINSTALLING = 5,
        REMOVING_FILES = 6,
        REMOVING_EXTRA_FILES = 7,
        FINALIZING = 8
    };

    /// <summary>
    /// Values 1 and 2 are success and error, steps run 3 to 8, and two specific failures are
    /// negative. Equal numbers can name different states across enums: 5 is STOPPING_PROCESSES in
    /// DLL_STATE but REMOVING_CURRENT_INSTALLATION here.
    /// </summary>
    public enum UPDATE_STATE {
        SUCCESS = 1,
        ERROR = 2,
        INITIALIZING = 3,
        STOPPING_PROCESSES = 4,
        REMOVING_CURRENT_INSTALLATION = 5,
        PROMOTE_NEW_BUILD = 6,
        COPYING_NEW_INSTALLATION = 7,
        STARTING_NEW_INSTALLATION = 8,
        COULD_NOT_LOAD_INSTALLATION = -1,
        DEPOT_INSTALLATION_FAILURE = -2,
    }

    public enum OperationType { INSTALL, UPDATE, UNINSTALL };
}
