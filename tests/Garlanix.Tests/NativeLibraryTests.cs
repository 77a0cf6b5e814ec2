/*
 * Runs the Updater and Pipeline native calls end to end against real temporary folders, steering
 * the native side through three process environment variables set by Settings. Each test registers
 * a managed callback that records every status reported, then asserts on the last one or on any
 * one. The callback sits in a local kept alive by GC.KeepAlive until the native calls end, since a
 * function pointer handed to native code does not keep its delegate from being collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Garlanix;
using Xunit;

namespace Garlanix.Tests
{
    /// <summary>
    /// Runs the program's calls into the native library's stand-in (stubs/). They share the
    /// process environment and the stand-in's state, so they stay in this one class.
    /// </summary>
    public class NativeLibraryTests
    {
        private const string Library = "garlanix_installer_shared.dll";

        /// <summary>
        /// Only builds a unique path; nothing is created, so it can also stand for a missing
        /// folder.
        /// </summary>
        private static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), "garlanix-tests-" + Guid.NewGuid());
        }

        /// <summary>
        /// With no arguments the new folder is left empty.
        /// </summary>
        private static string Folder(params (string name, string text)[] files)
        {
            string dir = NewPath();
            Directory.CreateDirectory(dir);
            foreach (var file in files)
            {
                File.WriteAllText(Path.Combine(dir, file.name), file.text);
            }
            return dir;
        }

        /// <summary>
        /// Gives "name=text" for each top-level file, sorted ordinally, so two folders with the
        /// same files compare equal whatever order the file system lists them in.
        /// </summary>
        private static string[] Contents(string dir)
        {
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Path.GetFileName(f) + "=" + File.ReadAllText(f)).ToArray();
        }

        /// <summary>
        /// A null source removes that variable, so a test that leaves it out does not inherit one
        /// set by an earlier test.
        /// </summary>
        private static void Settings(string install, string update, string source = null)
        {
            Environment.SetEnvironmentVariable("GARLANIX_INSTALL_DIR", install);
            Environment.SetEnvironmentVariable("GARLANIX_UPDATE_DIR", update);
            Environment.SetEnvironmentVariable("GARLANIX_UPDATE_SOURCE", source);
        }

        [Fact]
        public void UpdateReplacesTheInstalledBuildWithTheNewOne()
        {
            Assert.True(Updater.Initialize());
            string install = Folder(("app.exe", "old app"), ("old.dll", "old library"));
            string update = Folder(("app.exe", "new app"), ("new.dll", "new library"));
            Settings(install, update);
            var statuses = new List<int>();
            // Appends each reported status in the order it arrives.
            Updater.UpdateCallback callback = statuses.Add;
            Updater.set_update_status_callback(callback);

            // uninstall clears the installed build and update then fills it from the update
            // folder, so old.dll must be gone and the two folders must match.
            Assert.True(Updater.uninstall());
            Assert.True(Updater.update());

            Assert.Equal(Contents(update), Contents(install));
            // 0 is the status expected last after a successful update.
            Assert.Equal(0, statuses.Last());
            GC.KeepAlive(callback);
        }

        [Fact]
        public void UpdateReportsAnUnreadableBuildAndLookupsFailForAMissingExport()
        {
            Assert.True(Updater.Initialize());
            // An empty install folder and an update folder that does not exist, so update cannot
            // read a build.
            Settings(Folder(), NewPath());
            var statuses = new List<int>();
            Updater.UpdateCallback callback = statuses.Add;
            Updater.set_update_status_callback(callback);

            Assert.False(Updater.update());
            Assert.Equal((int)DLL_STATE.COULD_NOT_LOAD_INSTALL, statuses.Last());
            GC.KeepAlive(callback);

            // The library loads, so the lookup gets past LoadLibrary and throws on the export,
            // naming it in the message.
            var error = Assert.Throws<EntryPointNotFoundException>(() => Core.GetDLLFunction<Updater.updateDelegate>(Library, "no_such_export"));
            Assert.Contains("no_such_export", error.Message);
        }

        [Fact]
        public void PipelineChecksForAndDownloadsAnUpdate()
        {
            // Source version "2.0" against installed "1.0", so the check reports an update as
            // available.
            string source = Folder(("version", "2.0"), ("app.exe", "new app"));
            string update = NewPath();
            Settings(Folder(("version", "1.0")), update, source);
            var reports = new List<(Pipeline.State, Pipeline.ResultCode)>();
            // Only state and code are kept; the other six arguments are ignored.
            Pipeline.NativeCallback callback = (state, code, type, progress, rate, current, expected, retry) =>
                reports.Add(((Pipeline.State)state, (Pipeline.ResultCode)code));

            // create stays outside the try, so destroy runs only for a pipeline that was made.
            Pipeline.create();
            try
            {
                Pipeline.set_native_callback(callback);
                Pipeline.check_for_updates();
                Assert.Equal((Pipeline.State.UPDATE_AVAILABLE, Pipeline.ResultCode.SUCCESS), reports.Last());

                Pipeline.download_updates();
                // Contains, not Last, because downloading is reported before the final
                // UPDATE_READY.
                Assert.Contains((Pipeline.State.UPDATE_DOWNLOADING, Pipeline.ResultCode.SUCCESS), reports);
                Assert.Equal((Pipeline.State.UPDATE_READY, Pipeline.ResultCode.SUCCESS), reports.Last());
                Assert.Equal(Contents(source), Contents(update));

                // With the source's version file gone, the next check must end in UPDATER_ERROR
                // with NOT_FOUND.
                File.Delete(Path.Combine(source, "version"));
                Pipeline.check_for_updates();
                Assert.Equal((Pipeline.State.UPDATER_ERROR, Pipeline.ResultCode.NOT_FOUND), reports.Last());
            }
            finally
            {
                // Inside finally, so the pipeline is torn down and the callback stays reachable
                // even when an assertion fails.
                Pipeline.destroy();
                GC.KeepAlive(callback);
            }
        }
    }
}
