/*
 * Runs MainForm and its helpers against real processes. Each test that needs a program starts
 * "sleep 60" and ends that process itself. SelectProcess builds a ProcessMgr through its
 * non-public constructor and adds it to the task list, so menu actions can be tried on a known
 * process. The shake test feeds the G-sensor through the file that GSENSOR names and calls the
 * timer tick by hand.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using ObneZo;
using Xunit;

// The forms and the registry are shared by all tests, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObneZo.Tests
{
	public class MainFormTests
	{
		[Fact]
		public void StartOpensTheSwitcherWithTheShippedSettingsAndClosesWithoutSaving()
		{
			string shipped = Path.Combine(Path.GetDirectoryName(typeof(MainForm).Assembly.Location), "User", "User.xml");
			// The shipped file's write time before and after Close shows whether closing saved the
			// settings.
			DateTime written = File.GetLastWriteTimeUtc(shipped);
			MainForm form = new MainForm();
			form.Show();

			Assert.Equal("ObneZo", form.Text);
			Assert.NotNull(form.Controls["listBoxLog"]);
			Assert.Null(form.Controls["lblListPos"]);
			Assert.Equal("Active", form.Menu.MenuItems[0].Text);
			Assert.Equal(4, form.Menu.MenuItems[1].MenuItems.Count);
			// A failed load leaves m_xmlPath empty, so a set path means the shipped file was
			// loaded.
			Assert.NotEqual("", form.m_UserMgr.m_xmlPath);
			Assert.False(form.m_UserMgr.m_bDirty);

			form.Close();
			Assert.True(form.IsDisposed);
			Assert.Equal(written, File.GetLastWriteTimeUtc(shipped));
		}

		[Fact]
		public void ProcessListLeavesOutProgramsWithoutAWindow()
		{
			using (Process sleep = StartSleep())
			{
				RenvotoUserMgr userMgr = new RenvotoUserMgr();
				// Showing hidden names rules out the hidden list as the reason sleep is missing.
				userMgr.m_bShowHidden = true;
				ProcessMgr[] processes = ProcessMgr.GetProcesses(userMgr, IntPtr.Zero);
				sleep.Kill();

				// sleep has no window, so it must not be listed.
				Assert.DoesNotContain(processes, p => p.ProcessId == new IntPtr(sleep.Id));
			}
		}

		[Fact]
		public void SwitchToAProgramThatHasEndedSinceTheListWasBuiltDoesNotFail()
		{
			using (Process sleep = StartSleep())
			using (MainForm form = new MainForm())
			{
				sleep.Kill();
				// The process must be gone before the switch is tried, and the click must not
				// throw.
				Assert.True(sleep.WaitForExit(5000));

				SelectProcess(form, sleep);
				form.Menu.MenuItems[0].PerformClick();
			}
		}

		[Fact]
		public void HidePutsTheSelectedNameOnTheHiddenList()
		{
			using (Process sleep = StartSleep())
			using (MainForm form = new MainForm())
			{
				TaskListControl list = SelectProcess(form, sleep);
				// The first context menu item hides the selected program by name.
				list.ContextMenu.MenuItems[0].PerformClick();
				sleep.Kill();

				Assert.True(form.m_UserMgr.HasUser("sleep"));
			}
		}

		[Fact]
		public void KillEndsTheSelectedProcessAndLeavesItOutOfTheList()
		{
			using (Process sleep = StartSleep())
			using (MainForm form = new MainForm())
			{
				TaskListControl list = SelectProcess(form, sleep);
				// The second context menu item kills the process, and its row is removed.
				list.ContextMenu.MenuItems[1].PerformClick();

				Assert.True(sleep.WaitForExit(5000));
				Assert.Empty(list.Items);
			}
		}

		[Fact]
		public void ShakeBringsTheSwitcherToTheFrontOncePerCoolDown()
		{
			// The registry is cleared first, so the form starts from a first-run licence state.
			LicenseTests.ClearRegistry();
			string sensorFile = Path.GetTempFileName();
			// Gravity alone along Z, with nothing on X or Y, is the resting reading.
			File.WriteAllText(sensorFile, "0 0 -9.8");
			// The sensor is made with the form, from GSENSOR as it is then.
			Environment.SetEnvironmentVariable("GSENSOR", sensorFile);
			MainForm form = new MainForm();
			// GSENSOR is cleared right after construction, so forms made by later tests have no
			// sensor.
			Environment.SetEnvironmentVariable("GSENSOR", null);
			using (form)
			{
				form.Show();
				form.m_UserMgr.m_bAutoSwitch = false;
				form.SensorTimer_Tick(null, EventArgs.Empty);
				// The desktop is brought to the front, so the switcher starts behind it.
				ProcessMgr.ActiveDesktop();

				// 4 * 50 = 200, under Threshold 250.
				File.WriteAllText(sensorFile, "0 4 -9.8");
				form.SensorTimer_Tick(null, EventArgs.Empty);
				Assert.False(ProcessMgr.IsTaskMgrActived());

				// 13 * 50 = 650, which passes Threshold 250, so the switcher comes to the front.
				File.WriteAllText(sensorFile, "0 13 -9.8");
				form.SensorTimer_Tick(null, EventArgs.Empty);
				Assert.True(ProcessMgr.IsTaskMgrActived());

				ProcessMgr.ActiveDesktop();
				File.WriteAllText(sensorFile, "0 4 -9.8");
				// Right after a switch, inside the cool-down, this reading must not bring it
				// forward again.
				form.SensorTimer_Tick(null, EventArgs.Empty);
				Assert.False(ProcessMgr.IsTaskMgrActived());
			}
			File.Delete(sensorFile);
		}

		private static Process StartSleep()
		{
			ProcessStartInfo info = new ProcessStartInfo("sleep", "60");
			info.UseShellExecute = false;
			return Process.Start(info);
		}

		/// <summary>
		/// Puts the process into the form's list as RefreshProcessList does and selects it.
		/// </summary>
		private static TaskListControl SelectProcess(MainForm form, Process process)
		{
			// ProcessMgr's constructor is not public, so it is reached by reflection with the name
			// and process id.
			ProcessMgr procMgr = (ProcessMgr)Activator.CreateInstance(typeof(ProcessMgr), BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { "sleep", new IntPtr(process.Id) }, null);
			TaskListItem item = new TaskListItem(procMgr.ProcessName, procMgr.FilePath, procMgr, false);
			item.Icon = Utils.GetFileIcon(procMgr.FilePath, false);
			TaskListControl list = (TaskListControl)form.Controls["listBoxLog"];
			list.AddItem(item);
			list.SelectedIndex = 0;
			return list;
		}
	}
}
