/*
 * Imports SHGetFileInfo with flags for fetching a file's icon; SHGFI_ICON is combined with
 * SHGFI_SMALLICON, or used alone for the large icon, since SHGFI_LARGEICON is zero.
 */
using System;
using System.Runtime.InteropServices;

namespace talsaVia
{
    public   class Win32
    {
        public const uint SHGFI_ICON = 0x000000100;     // get icon
        public const uint SHGFI_LARGEICON = 0x000000000;     // get large icon
        public const uint SHGFI_SMALLICON = 0x000000001;     // get small icon
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbSizeFileInfo, uint uFlags);
    }
}
