/*
 * Gets shell icons for file or folder paths as managed Icon objects. Each public overload chooses
 * between file and folder and between small and large, then funnels into one private method that
 * calls SHGetFileInfo through WinApi and clones the result before releasing the native handle.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace ObneZo
{
    public static class Utils
    {
        private static Icon GetIcon(string filePath, bool bFolder, bool bSmall)
        {
            WinApi.SHFILEINFO shinfo = new WinApi.SHFILEINFO(true);
            int cbSHFILEINFO = Marshal.SizeOf(shinfo);
            // UseFileAttributes makes the shell choose the icon from the name and the given
            // attributes, so the path need not exist.
            WinApi.SHGFI dwFlags = WinApi.SHGFI.Icon|WinApi.SHGFI.UseFileAttributes;
            if (bSmall == true)
            {
                dwFlags |= WinApi.SHGFI.SmallIcon;
            }
            else
            {
                dwFlags |= WinApi.SHGFI.LargeIcon;
            }

            // The directory attribute asks for a folder icon; 0 selects the icon by file name.
            int dwAttributes = 0;
            if (bFolder == true)
            {
                dwAttributes = WinApi.FILE_ATTRIBUTE_DIRECTORY;
            }

            Icon ResultIcon;
            WinApi.SHGetFileInfo(filePath,
                dwAttributes,
                out shinfo,
                (uint)cbSHFILEINFO,
                dwFlags);

            // Copy (clone) the returned icon to a new object, thus allowing us to clean-up properly
            ResultIcon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            // The clone owns its own copy, so the native icon handle can be destroyed here.
            WinApi.DestroyIcon(shinfo.hIcon);
            return ResultIcon;

        }

        /// <summary>
        /// Overloads without a size flag return the large icon.
        /// </summary>
        private static Icon GetIcon(string filePath, bool bFolder)
        {
            return GetIcon(filePath, bFolder, false);
        }

        public static Icon GetFileIcon(string filePath)
        {            
            return GetIcon(filePath, false);
        }

        public static Icon GetFolderIcon(string folderPath)
        {
            return GetIcon(folderPath, true);
        }

        public static Icon GetFileIcon(string filePath, bool bSmall)
        {
            return GetIcon(filePath, false, bSmall);
        }

        public static Icon GetFolderIcon(string folderPath, bool bSmall)
        {
            return GetIcon(folderPath, true, bSmall);
        }

       
    }
}
