/*
 * Lists running processes that own a main window by walking a Toolhelp snapshot, wraps each one as
 * a name and id pair, and can bring an entry's window to the foreground or end the process.
 * GetProcesses has the native enumeration fill a fixed-size byte buffer for each entry and decodes
 * it through the nested PROCESSENTRY32 class. It keeps an entry only if GetWindowHandle finds a
 * main window, the user settings do not hide its name, and its id differs from the one passed in.
 * Window checks query System.Diagnostics.Process on every call, so nothing is cached between
 * calls.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using System.Windows.Forms;

namespace ObneZo
{
	/// <summary>
	/// Process
	/// </summary>
	///
	public class ProcessMgr
	{
		/// <summary>
		/// GetProcesses ORs the two snapshot flags together, and INVALID_HANDLE_VALUE is compared
		/// against the snapshot handle after casting it to int.
		/// </summary>
		private const int TH32CS_SNAPPROCESS=2;
		private const int TH32CS_SNAPNOHEAPS=1073741824;
		private const int PROCESS_TERMINATE=1;
		private const int INVALID_HANDLE_VALUE=-1;

		/// <summary>
		/// Set only by the private constructor, so an instance from the public constructor has a
		/// null name and a zero id.
		/// </summary>
		private string processName;
		private IntPtr processId;

		[DllImport("toolhelp.dll")]
		public static extern IntPtr CreateToolhelp32Snapshot(uint flags,uint processid);
		[DllImport("toolhelp.dll")]
		public static extern int CloseToolhelp32Snapshot(IntPtr handle);
		[DllImport("toolhelp.dll")]
		public static extern int Process32First(IntPtr handle,byte[] pe);
		[DllImport("toolhelp.dll")]
		public static extern int Process32Next(IntPtr handle,byte[] pe);

		[DllImport("coredll.dll")]
		private static extern IntPtr OpenProcess(int flags,bool fInherit,int PID);
		[DllImport("coredll.dll")]
		private static extern bool TerminateProcess(IntPtr hProcess,uint ExitCode);
		[DllImport("coredll.dll")]
		private static extern bool CloseHandle(IntPtr handle);
		[DllImport("coredll.dll", SetLastError=true)]
		private static extern bool SetForegroundWindow(IntPtr hWnd);
		[DllImport("coredll.dll")]
		private static extern IntPtr GetForegroundWindow();
		[DllImport("coredll.dll")]
		public static extern IntPtr GetDesktopWindow();
		// get exepath from hModule module
		[DllImport("coredll.dll", SetLastError=true)]
		private static extern int GetModuleFileName( 
			IntPtr hModule, 
			StringBuilder lpFilename, 
			int nSize); 

		public ProcessMgr()
		{
		}
		/// <summary>
		/// GetProcesses passes the executable name already lowercased and stripped of its
		/// extension, so "Notes.EXE" becomes "notes", and HasUser lookups compare against that
		/// form.
		/// </summary>
		private ProcessMgr(string procName, IntPtr procId)
		{
			processName = procName;
			processId = procId;
		}

		public override string ToString()
		{
			return processName;
		}

		public string ProcessName{get{return processName;}}
		public IntPtr ProcessId{get{return processId;}}
		public string FilePath
		{
			get
			{
				// 1K chars buffer
				StringBuilder Buffer=new StringBuilder(1024);
				// The process id is passed as the module handle, and the 1024-character capacity
				// is the size limit given to the native call.
				GetModuleFileName(processId, Buffer , Buffer.Capacity ); 
				return Buffer.ToString();
			}
		}

		/// <summary>
		/// Mirrors the native process entry as a flat 564-byte buffer: ToByteArray makes an empty
		/// buffer with only the size field set, the native call fills it, and the byte-array
		/// constructor reads each field back at its fixed offset.
		/// </summary>
		private class PROCESSENTRY32
		{
			
			// Data stucture offsets
			private const int SizeOffset = 0;
			private const int UsageOffset = 4;
			private const int ProcessIDOffset = 8;
			private const int DefaultHeapIDOffset = 12;
			private const int ModuleIDOffset = 16;
			private const int ThreadsOffset = 20;
			private const int ParentProcessIDOffset = 24;
			private const int PriClassBaseOffset = 28;
			private const int dwFlagsOffset = 32;
			/// <summary>
			/// The executable name takes 260 UTF-16 characters, which is 520 bytes, running from
			/// offset 36 up to 556, where the memory base field begins.
			/// </summary>
			private const int ExeFileOffset = 36;
			private const int MemoryBaseOffset = 556;
			private const int AccessKeyOffset = 560;
			private const int Size= 564;


			private const int MAX_PATH=260;
			// Data storage
			public uint dwSize;
			public uint cntUsage;
			public uint th32ProcessID;  
			public uint th32DefaultHeapID;
			public uint th32ModuleID;
			public uint cntThreads;
			public uint th32ParentProcessID;
			public long pcPriClassBase;
			public uint dwFlags;
			public string szExeFile;
			public uint th32MemoryBase;
			public uint th32AccessKey;

			public PROCESSENTRY32()
			{
			}
			public PROCESSENTRY32(byte[] aData)
			{
				dwSize = GetUInt(aData, SizeOffset);
				cntUsage=GetUInt(aData, UsageOffset);
				th32ProcessID=GetUInt(aData, ProcessIDOffset);
				th32DefaultHeapID=GetUInt(aData, DefaultHeapIDOffset);
				th32ModuleID=GetUInt(aData, ModuleIDOffset);
				cntThreads=GetUInt(aData, ThreadsOffset);
				th32ParentProcessID=GetUInt(aData, ParentProcessIDOffset);
				pcPriClassBase=GetUInt(aData, PriClassBaseOffset);
				dwFlags=GetUInt(aData, dwFlagsOffset);
				// Decodes all 520 bytes, so the string keeps the terminating null and everything
				// after it; Name cuts at the first null.
				szExeFile=GetString(aData, ExeFileOffset, MAX_PATH * 2);
				th32MemoryBase=GetUInt(aData, MemoryBaseOffset);
				th32AccessKey=GetUInt(aData, AccessKeyOffset);
			}
			private static uint GetUInt(byte[] aData, int Offset)
			{
				return BitConverter.ToUInt32(aData, Offset);
			}
			private static void SetUInt(byte[] aData, int Offset, int Value)
			{
				byte[] bytes = BitConverter.GetBytes(Value);
				Buffer.BlockCopy(bytes, 0, aData, Offset, bytes.Length);
			}
			private static UInt16 GetUShort(byte[] aData, int Offset)
			{
				return BitConverter.ToUInt16(aData, Offset);
			}
			private static void SetUShort(byte[] aData, int Offset, int Value)
			{
				byte[] bytes = BitConverter.GetBytes((Int16)Value);
				Buffer.BlockCopy(bytes, 0, aData, Offset, bytes.Length);
			}
			private static string GetString(byte[] aData, int Offset, int Length)
			{
				return System.Text.Encoding.Unicode.GetString(aData, Offset, Length);
			}
			private static void SetString(byte[] aData, int Offset, string Value)
			{
				byte[] bytes = System.Text.Encoding.ASCII.GetBytes(Value);
				Buffer.BlockCopy(bytes, 0, aData, Offset, bytes.Length);
			}
			public byte[] ToByteArray()
			{															
				byte[] buffer = new byte[Size];
				// Only the size field is written, because the enumeration functions check it
				// before filling the rest; it must hold 564.
				SetUInt(buffer, SizeOffset, Size);
				return buffer;
			}
			public string Name
			{
				get
				{
					// If there is no null, IndexOf returns -1 and Substring throws; GetProcesses
					// catches that and throws a new Exception carrying the message.
					return szExeFile.Substring(0,szExeFile.IndexOf('\0'));
				}
			}
			/// <summary>
			/// Widens the 32-bit value to UInt64, and GetProcesses narrows it back to int to build
			/// the IntPtr id.
			/// </summary>
			public UInt64 PID
			{
				get{
					return th32ProcessID;
				}
			}
			public UInt64 BaseAddress
			{
				get{
					return th32MemoryBase;
				}
			}
			public UInt64 ThreadCount
			{
				get{
					return cntThreads;
				}
			}
		} 
		/// <summary>
		/// Zero means the process has no main window or has ended. GetProcesses uses this to leave
		/// out windowless processes.
		/// </summary>
		public IntPtr GetWindowHandle()
		{
			try
			{

				// GetProcessById throws when no process has this id, for example one that exited
				// after the snapshot; the catch turns that into zero.
				Process proc = Process.GetProcessById((int)processId);  
				if (proc==null)
				{
					return IntPtr.Zero;
				}
				return proc.MainWindowHandle;
			}
            catch (Exception e) 
			{
				// A process that exited after the snapshot has no window.
				return IntPtr.Zero;
			}
		}
		/// <summary>
		/// True when the foreground window is this program's own main window.
		/// </summary>
		public static bool IsTaskMgrActived()
		{
			Process pTaskMgr = System.Diagnostics.Process.GetCurrentProcess();
			IntPtr hActivedWnd = GetForegroundWindow();
			return pTaskMgr.MainWindowHandle == hActivedWnd;
		}
		public static void ActiveTaskMgr()
		{
			Process pTaskMgr = System.Diagnostics.Process.GetCurrentProcess();
			SetForegroundWindow(pTaskMgr.MainWindowHandle);
		}
		public static void ActiveDesktop()
		{
			IntPtr hDesktop = GetDesktopWindow();
			SetForegroundWindow(hDesktop);
		}
		/// <summary>
		/// Compares this entry's main window with the running program's own, so a caller can
		/// recognise the manager itself in the list.
		/// </summary>
		public bool IsTaskMgr()
		{
			Process proc = System.Diagnostics.Process.GetCurrentProcess();
			return proc.MainWindowHandle == GetWindowHandle();
		}
		public bool IsActived()
		{
			IntPtr hwndActived = GetForegroundWindow();
			return GetWindowHandle()==hwndActived;
		}
		/// <summary>
		/// When the process has no window, GetWindowHandle gives zero and that zero is passed
		/// straight to SetForegroundWindow.
		/// </summary>
		public void Activate()
		{
			SetForegroundWindow(GetWindowHandle());
		}

		/// <summary>
		/// Opens the process with terminate access only and ends it with exit code 0; if
		/// OpenProcess returns zero, nothing happens and no error is reported.
		/// </summary>
		public void Kill()
		{
			// Get the handle from the selected process for terminating...
			IntPtr phndl=OpenProcess(PROCESS_TERMINATE,false,(int)processId);
			// Try terminating the program....
			if(phndl!=IntPtr.Zero)
			{
				TerminateProcess(phndl,0);
				CloseHandle(phndl);
			}
		}

		/// <summary>
		/// userMgr must not be null, because its settings are read for every windowed entry; the
		/// entry whose id equals procIdKill is left out of the result.
		/// </summary>
		public static ProcessMgr [] GetProcesses(RenvotoUserMgr userMgr, IntPtr procIdKill)
		{
			// Create Array list to hold 
			ArrayList tmp=new ArrayList();
			IntPtr ptr=CreateToolhelp32Snapshot(TH32CS_SNAPPROCESS|TH32CS_SNAPNOHEAPS,0);
			// A snapshot that cannot be created returns -1, so the code goes straight to the throw
			// at the end.
			if((int)ptr!=INVALID_HANDLE_VALUE)
			{
				// Process32First and Process32Next both overwrite the same theData buffer and
				// return 1 while they have written an entry; the loop stops on any other value.
				try 
				{
					// Create a new PROCESSENTRY32 to hold the returned data
					PROCESSENTRY32 pe=new PROCESSENTRY32();
					// Extract the Byte array from the data structure
					byte [] theData=pe.ToByteArray();
					// Get the first result to start the list..
					int res=Process32First(ptr,theData);
					// Start a loop to obtain all the information..
					while(res==1)
					{
						// Get the new information back into the data structure.
						PROCESSENTRY32 tmp2=new PROCESSENTRY32(theData);

						ProcessMgr      procMgr  = new ProcessMgr(Path.GetFileNameWithoutExtension( tmp2.Name.ToLower() ),  new IntPtr((int)tmp2.PID));
						// Windowless processes are dropped first, and an entry whose name is in
						// userMgr's list, such as "notes", is kept only while m_bShowHidden is
						// true.
						if (procMgr.GetWindowHandle() != IntPtr.Zero  && (userMgr.m_bShowHidden || !userMgr.HasUser( procMgr.ProcessName)))
						{
							if (procMgr.processId != procIdKill)
							{
								tmp.Add(procMgr);
							}
						}
						// Get the next process entry...
						res=Process32Next(ptr,theData);
					}
				} 
				catch (Exception e) 
				{
					// The snapshot is closed before rethrowing so the handle is released; the new
					// exception keeps only the message, not the original type or stack.
					CloseToolhelp32Snapshot(ptr);
					throw new Exception("Exception: "+e.Message);
				}
				// Close the snapshot handle to free memory
				CloseToolhelp32Snapshot(ptr);
				// ToArray with the element type returns a typed ProcessMgr array, or an empty
				// array when no entry passed the filters.
				return (ProcessMgr[])tmp.ToArray(typeof(ProcessMgr));
			}
			// Get Last Windows Error Code.
			int code=Marshal.GetLastWin32Error();
			// The message includes the last error code and the raw handle value.
			throw new Exception("Unable to create snapshot! errcode="+code.ToString()+" handle="+((int)ptr).ToString());
		}
	}
}
