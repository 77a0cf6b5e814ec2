/*
 * Declares bindings to a native updater library: create and destroy an instance, register a
 * managed callback for state reports, and start update checks and downloads. The callback's state,
 * error_code and progress_type arrive as plain ints that can be cast to these enums.
 */
using System.Runtime.InteropServices;

namespace Garlanix
{
	public class Pipeline
	{
		/// <summary>
		/// Native code must call this delegate with stdcall, unlike the cdecl imports below;
		/// callers must keep the delegate instance referenced while it is registered, or the
		/// garbage collector may free it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.StdCall)]
		public delegate void NativeCallback(int state, int error_code, int progress_type, float progress, float rate, float current_download, float expected_download, uint retry_countdown);

		public enum ResultCode
		{
			/// <summary>
			/// SUCCESS is 200 rather than 0, so a default-initialized value reads as INVALID.
			/// </summary>
			SUCCESS = 200,
			INVALID = 0,
			FAILED = 1,
			FAILED_INIT = 2,
			FAILED_CONNECT = 3,
			PARTIAL_FILE = 4,
			WRITE_ERROR = 5,
			TIMEOUT = 6,
			MAX_RETRIES = 7,
			NOT_FOUND = 8,
			NOT_AUTHORIZED = 9,
			/// <summary>
			/// Update-summary failures use a separate 600 range.
			/// </summary>
			EMPTY_UPDATE_SUMMARY = 600,
			FAILED_PARSE_UPDATE_SUMMARY = 601,
			INVALID_UPDATE_SUMMARY = 602
		};

		public enum State
		{
			INVALID = 0,
			INITIALIZING = 1,
			NO_UPDATES = 2,
			CHECKING_FOR_UPDATES = 3,
			UPDATE_AVAILABLE = 4,
			UPDATE_DOWNLOADING = 5,
			UPDATE_UNPACKING = 6,
			UPDATE_READY = 7,
			UPDATE_INSTALLING = 8,
			RESTARTING = 9,
			DEPOTS_DOWNLOADING = 10,
			UPDATER_ERROR = 11
		};

		public enum ProgressType
		{
			DOWNLOAD = 0,
			UNCOMPRESS = 1,
		};
		
		// Create Updater instance
		[DllImport("garlanix_installer_shared.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void create();
		// Destroy Updater instance
		[DllImport("garlanix_installer_shared.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void destroy();
		// Assign callback pointer to receive all new State messages
		[DllImport("garlanix_installer_shared.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void set_native_callback([MarshalAs(UnmanagedType.FunctionPtr)]NativeCallback callback);
		/// <summary>
		/// Returns nothing; results come back through the registered callback.
		/// </summary>
		[DllImport("garlanix_installer_shared.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void check_for_updates();
		[DllImport("garlanix_installer_shared.dll", CallingConvention = CallingConvention.Cdecl)]
		public static extern void download_updates();
	};
}
