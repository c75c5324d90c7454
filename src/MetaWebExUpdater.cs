using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Reflection.Emit;

namespace MetaWebEx
{
    public partial class MetaWebExUpdater : Utils, IDisposable
    {
        string _installationFolder;
        string _countryCode;
        string _tempFolder;
        string _minRequiredInterfaceVersion;

        public MetaWebExUpdater(string installationFolder, string countryCode, string tempFolder, string minRequiredInterfaceVersion)
        {
            _installationFolder = installationFolder;
            _countryCode = countryCode;
            _tempFolder = tempFolder;
            _minRequiredInterfaceVersion = minRequiredInterfaceVersion;
        }

        private void DisposeManaged()
        {
            ReleaseUnmanaged();
        }

        private void ReleaseUnmanaged()
        {
        }

        public bool CheckInstalledUpdate(ref string interfaceVersion)
        {
            return CheckVersion(_installationFolder, ref interfaceVersion);
        }

        public bool CheckDownloadedUpdate(ref string interfaceVersion)
        {
            string newVersionFolder = null;
            // The downloaded copy sits next to the installation folder under the same path with
            // ".new" appended, so "Foo" is checked as "Foo.new".
            newVersionFolder = _installationFolder + ".new";
            return CheckVersion(newVersionFolder, ref interfaceVersion);

        }

        /// <summary>
        /// Returns true only if the folder holds a numbered sub folder and the highest number is at
        /// least the minimum. interfaceVersion is set whenever a numbered sub folder exists, even
        /// if the result is false. It is left unchanged otherwise.
        /// </summary>
        private bool CheckVersion(string folder, ref string interfaceVersion)
        {
            List<string> versionFolders = null;
            string highestFolder = null;

            // A folder that does not exist holds no copy.
            if (!Directory.Exists(folder))
            {
                return false;
            }

            // One sub folder per interface version; sort them so that the highest comes last.
            versionFolders = GetFolders(folder, "*");
            // Sorting by number rather than text matters: for "3", "12" and "tmp" the order is tmp
            // (-1), 3, 12.
            versionFolders.Sort(CompareFolders);

            // Without a numbered sub folder there is no copy.
            if (versionFolders.Count == 0 || GetFolderIndex(versionFolders[versionFolders.Count - 1]) < 0)
            {
                // Non-numeric names sort as -1, so the last entry is negative only when no name is
                // numeric.
                return false;
            }

            // The highest folder names the copy's interface version, which must reach the minimum.
            highestFolder = versionFolders[versionFolders.Count - 1];
            interfaceVersion = Path.GetFileName(highestFolder);
            // int.Parse throws a FormatException if the minimum is not a whole number. With "12"
            // highest and a minimum of "10", this returns true.
            return GetFolderIndex(highestFolder) >= int.Parse(_minRequiredInterfaceVersion);
        }

        /// <summary>
        /// Both branches end in ReleaseUnmanaged, because DisposeManaged calls it too.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseUnmanaged();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already released everything, so the garbage collector is told not
            // to finalize this object.
            GC.SuppressFinalize(this);
        }
    }

    public partial class Utils
    {
        protected static List<string> GetFolders(string parentFolderPath, string folderSearchPattern)
        {
            List<string> folders = null;

            // Directory.GetDirectories returns full paths of direct children only. It throws if
            // the parent is missing, which CheckVersion rules out first.
            folders = new List<string>(Directory.GetDirectories(parentFolderPath, folderSearchPattern, SearchOption.TopDirectoryOnly));

            return folders;
        }

        protected static int CompareFolders(string xFolder, string yFolder)
        {
            // Sorts ascending by index for List.Sort.
            return GetFolderIndex(xFolder).CompareTo(GetFolderIndex(yFolder));
        }

        /// <summary>
        /// A name like "-5" parses to -5, so it ranks below every non-negative index just as a
        /// non-numeric name does.
        /// </summary>
        protected static int GetFolderIndex(string folderPath)
        {
            int index = 0;

            // A folder's index is its name read as a whole number; any other name gives -1.
            if (!int.TryParse(Path.GetFileName(folderPath), out index))
            {
                index = -1;
            }

            return index;
        }
    }


}
