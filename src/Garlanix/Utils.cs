using System;
using System.IO;
using System.Reflection;

namespace Garlanix
{
    public static class Utils
    {
        private static readonly string _logPath = Path.Combine(Path.GetTempPath(), "Garlanix.log");
        private static readonly object _logLock = new object();

        /// <summary>
        /// Appends the line, with the time, to the log file in the user's temp folder. Native
        /// callbacks and the UI thread both log, so writes are serialised.
        /// </summary>
        public static void Log(string message)
        {
            lock (_logLock)
            {
                File.AppendAllText(_logPath, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, message, Environment.NewLine));
            }
        }

        /// <summary>
        /// The product name stamped on the program, or null where there is none.
        /// </summary>
        public static string GetBrandName()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            AssemblyProductAttribute product = entry == null ? null : entry.GetCustomAttribute<AssemblyProductAttribute>();
            return product == null ? null : product.Product;
        }
    }
}
