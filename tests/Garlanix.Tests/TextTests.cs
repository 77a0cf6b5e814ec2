/*
 * Checks text lookup: Strings.Get under a culture other than English, and
 * DLLErrorMessage.FromErrorCode for each failure status.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Garlanix;
using Xunit;

namespace Garlanix.Tests
{
    public class TextTests
    {
        [Fact]
        public void GetFallsBackToEnglishAndGivesNullForTextNoTableHolds()
        {
            // The UI culture is saved and restored in finally so the German setting cannot leak
            // into later tests on this thread.
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The English text is expected even though the culture is German.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("An update is in progress.", Strings.Get(STRING.INSTALLER_POWER_EVENT_UPDATE));
                // A STRING that no table holds gives null, not an exception.
                Assert.Null(Strings.Get(STRING.INSTALLER_GENERIC_QUIT));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }
        }

        [Fact]
        public void FromErrorCodeGivesTheTextOfEachFailureStatus()
        {
            // Codes -1 to -7 each expect their own text; -8 expects the unknown-error text.
            var expected = new Dictionary<int, STRING>
            {
                { -1, STRING.UNINSTALLER_ERROR_PROCESS_KILL },
                { -2, STRING.UNINSTALLER_ERROR_SERVICE_REMOVAL },
                { -3, STRING.UNINSTALLER_ERROR_FILE_DELETION },
                { -4, STRING.UNINSTALLER_ERROR_FOLDER_DELETION },
                { -5, STRING.UNINSTALLER_ERROR_PRODUCT_REMOVAL },
                { -6, STRING.UPDATER_ERROR_INSTALL_DEPOT },
                { -7, STRING.UPDATER_ERROR_LOAD_INSTALLATION },
                { -8, STRING.UNINSTALLER_ERROR_UNKNOWN },
            };
            foreach (var pair in expected)
            {
                // Checking for null first stops the equality from passing when both sides are null
                // for a missing entry.
                Assert.NotNull(Strings.Get(pair.Value));
                Assert.Equal(Strings.Get(pair.Value), DLLErrorMessage.FromErrorCode(pair.Key));
            }
        }
    }
}
