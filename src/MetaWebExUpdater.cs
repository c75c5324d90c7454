using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Reflection.Emit;

namespace MetaWebEx
{
    public partial class MetaWebExUpdater : IDisposable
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
            // The downloaded copy sits in a sibling folder named after the installation folder
            // plus ".new", such as "C:\App" giving "C:\App.new".
            newVersionFolder = _installationFolder + ".new";
            return CheckVersion(newVersionFolder, ref interfaceVersion);

        }

        /// <summary>
        /// Both branches end in ReleaseUnmanaged, so it runs whether the call comes from Dispose or
        /// from a finalizer.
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
            // Cleanup has already run, so the finalizer need not run again.
            GC.SuppressFinalize(this);
        }
    }

    public partial class Utils
    {
        protected static List<string> GetFolders(string parentFolderPath, string folderSearchPattern)
        {
            List<string> folders = null;

            // Only direct children whose names match the pattern are returned. Throws if the
            // parent folder does not exist.
            folders = new List<string>(Directory.GetDirectories(parentFolderPath, folderSearchPattern, SearchOption.TopDirectoryOnly));

            return folders;
        }

        protected static int CompareFolders(string xFolder, string yFolder)
        {
            // Sorts ascending by index for List.Sort. Subtracting can overflow when the two
            // indexes lie far apart with opposite signs, which flips the sign of the result.
            return (GetFolderIndex(xFolder) - GetFolderIndex(yFolder));
        }
    }


}
