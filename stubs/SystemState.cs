// Stand-in for Windows Mobile's Microsoft.WindowsMobile.Status.SystemState, of which LicenseMgr
// reads only the phone's owner name. Here the owner is this machine's user account.
using System;

namespace Microsoft.WindowsMobile.Status
{
	public class SystemState
	{
		public static string OwnerName
		{
			get { return Environment.UserName; }
		}
	}
}
