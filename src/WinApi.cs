/*
 * Declares the Windows CE shell call SHGetFileInfo and DestroyIcon from coredll.dll, with the flag
 * values and the result struct they take. The icon handle comes back in SHFILEINFO.hIcon and is
 * released with DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace ObneZo
{
	/// <summary>
	/// Shell calls used by Utils to get a program's icon.
	/// </summary>
	public class WinApi
	{
		public const int FILE_ATTRIBUTE_DIRECTORY = 0x10;

		[Flags]
		public enum SHGFI : uint
		{
			Icon = 0x100,
			/// <summary>
			/// LargeIcon is zero, so it applies whenever SmallIcon is not set, and it can't be
			/// tested for with a bit check.
			/// </summary>
			LargeIcon = 0x0,
			SmallIcon = 0x1,
			UseFileAttributes = 0x10
		}

		[StructLayout(LayoutKind.Sequential)]
		public struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			/// <summary>
			/// These fixed lengths give the struct the size of the native one with inline character
			/// arrays, for cbFileInfo.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;

			/// <summary>
			/// The bool only picks this constructor, which empties every field.
			/// </summary>
			public SHFILEINFO(bool b)
			{
				hIcon = IntPtr.Zero;
				iIcon = 0;
				dwAttributes = 0;
				szDisplayName = "";
				szTypeName = "";
			}
		}

		[DllImport("coredll.dll")]
		public static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes, out SHFILEINFO psfi, uint cbFileInfo, SHGFI uFlags);
		[DllImport("coredll.dll")]
		public static extern bool DestroyIcon(IntPtr hIcon);
	}
}
