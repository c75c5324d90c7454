/*
 * Checks that the updater reports the highest numbered subfolder of "app" as the installed copy
 * and of "app.new" as the downloaded one, with names compared as numbers and non-numeric names
 * skipped. Each test gets a fresh temporary root, deleted with its contents by Dispose after the
 * test.
 */
using System;
using System.IO;
using Xunit;

namespace MetaWebEx.Tests
{
    // Derives from Utils to reach its protected folder helpers.
    public class MetaWebExUpdaterTests : Utils, IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps tests from sharing folders.
        /// </summary>
        string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public MetaWebExUpdaterTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        // Makes the given folders under this test's own folder, and an updater for its "app" copy.
        private MetaWebExUpdater MakeUpdater(params string[] folders)
        {
            foreach (string folder in folders)
            {
                Directory.CreateDirectory(Path.Combine(_root, folder));
            }
            return new MetaWebExUpdater(Path.Combine(_root, "app"), "", _root, "3");
        }

        [Fact]
        public void InstalledCopyIsItsHighestNumberedFolder()
        {
            string version = null;

            using (MetaWebExUpdater updater = MakeUpdater("app/2", "app/10", "app/logs"))
            {
                Assert.True(updater.CheckInstalledUpdate(ref version));
            }
            // "10" beating "2" shows names compare as numbers, not as text.
            Assert.Equal("10", version);
        }

        [Fact]
        public void DownloadedCopyIsInTheNewFolder()
        {
            string installed = null;
            string downloaded = null;

            using (MetaWebExUpdater updater = MakeUpdater("app/1", "app.new/4"))
            {
                // Copy "1" is below the minimum "3", so the check fails yet still reports the
                // version found.
                Assert.False(updater.CheckInstalledUpdate(ref installed));
                Assert.True(updater.CheckDownloadedUpdate(ref downloaded));
            }
            Assert.Equal("1", installed);
            Assert.Equal("4", downloaded);
        }

        [Fact]
        public void NoNumberedFolderOrNoFolderHoldsNoCopy()
        {
            string version = "unchanged";

            using (MetaWebExUpdater updater = MakeUpdater("app/logs"))
            {
                Assert.False(updater.CheckInstalledUpdate(ref version));
                Assert.False(updater.CheckDownloadedUpdate(ref version));
            }
            // "app.new" was never made and "logs" is no number, so both calls leave the ref value
            // as passed.
            Assert.Equal("unchanged", version);
        }

        [Fact]
        public void CompareFoldersDoesNotOverflow()
        {
            // Plain subtraction would wrap 2147483647 + 2 to a negative int.
            Assert.True(CompareFolders("2147483647", "-2") > 0);
        }
    }
}
