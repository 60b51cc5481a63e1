/*
 * Checks how settings move between RenvotoUserMgr, OptionForm and the XML file. ShownOptions puts
 * known values on the main form's manager and checks that OptionForm copies them into its
 * controls. It then changes the controls, so OK and Cancel can be told apart by which values end
 * up on the manager. The file tests save and reload every setting and a hidden name. They also
 * check what a missing file and an unchanged manager do.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ObneZo;
using Xunit;

namespace ObneZo.Tests
{
	public class SettingsTests
	{
		private static OptionForm ShownOptions(MainForm main)
		{
			main.m_UserMgr.m_bAutoSwitch = false;
			main.m_UserMgr.m_iThreshold = 300;
			// m_bDirty starts false, so the OK test can see OK set it.
			main.m_UserMgr.m_bDirty = false;
			OptionForm frm = new OptionForm(main);
			Assert.False(((CheckBox)frm.Controls["checkBoxAutoSwitch"]).Checked);
			Assert.Equal(300, ((NumericUpDown)frm.Controls["numericUpDownThreshold"]).Value);
			frm.Show();
			((CheckBox)frm.Controls["checkBoxAutoSwitch"]).Checked = true;
			((NumericUpDown)frm.Controls["numericUpDownThreshold"]).Value = 600;
			return frm;
		}

		[Fact]
		public void OptionsOkWritesTheValuesBackAndMarksThemChanged()
		{
			using (MainForm main = new MainForm())
			{
				// OK copies the changed controls back (true and 600) and marks the manager dirty.
				ShownOptions(main).Menu.MenuItems[0].PerformClick();

				Assert.True(main.m_UserMgr.m_bAutoSwitch);
				Assert.Equal(600, main.m_UserMgr.m_iThreshold);
				Assert.True(main.m_UserMgr.m_bDirty);
			}
		}

		[Fact]
		public void OptionsCancelChangesNothing()
		{
			using (MainForm main = new MainForm())
			{
				// Cancel must leave the values from before the form, and m_bDirty false.
				ShownOptions(main).Menu.MenuItems[1].PerformClick();

				Assert.False(main.m_UserMgr.m_bAutoSwitch);
				Assert.Equal(300, main.m_UserMgr.m_iThreshold);
				Assert.False(main.m_UserMgr.m_bDirty);
			}
		}

		[Fact]
		public void SavedSettingsAndHiddenNamesLoadBackAndAreNotRewrittenUnchanged()
		{
			string path = Path.GetTempFileName();
			RenvotoUserMgr saved = new RenvotoUserMgr();
			saved.m_xmlPath = path;
			saved.m_bAutoSwitch = false;
			saved.m_bAutoRefresh = false;
			saved.m_bSelectToActive = false;
			saved.m_iThreshold = 400;
			saved.m_iCoolTime = 2000;
			saved.HideUser("sleep");
			Assert.True(saved.SaveUsers());

			RenvotoUserMgr loaded = new RenvotoUserMgr();
			Assert.True(loaded.LoadUsers(path));
			Assert.False(loaded.m_bAutoSwitch);
			Assert.False(loaded.m_bAutoRefresh);
			Assert.False(loaded.m_bSelectToActive);
			Assert.Equal(400, loaded.m_iThreshold);
			Assert.Equal(2000, loaded.m_iCoolTime);
			Assert.True(loaded.HasUser("sleep"));

			// With the file deleted and nothing changed since the load, SaveUsers returns false
			// and writes nothing.
			File.Delete(path);
			Assert.False(loaded.SaveUsers());
			Assert.False(File.Exists(path));
		}

		[Fact]
		public void MissingFileKeepsTheDefaults()
		{
			RenvotoUserMgr userMgr = new RenvotoUserMgr();

			// The directory doesn't exist, so the load fails and the defaults stay, with the path
			// empty.
			Assert.False(userMgr.LoadUsers(Path.Combine(Path.GetTempPath(), "no-such-dir", "User.xml")));
			Assert.True(userMgr.m_bAutoSwitch);
			Assert.Equal(250, userMgr.m_iThreshold);
			Assert.Equal("", userMgr.m_xmlPath);
		}

		[Fact]
		public void HiddenListTakesANameOnceAndGivesItBack()
		{
			RenvotoUserMgr userMgr = new RenvotoUserMgr();

			Assert.True(userMgr.HideUser("sleep"));
			// A name already hidden is not added twice; the second call returns false.
			Assert.False(userMgr.HideUser("sleep"));
			Assert.True(userMgr.HasUser("sleep"));
			Assert.True(userMgr.ShowUser("sleep"));
			Assert.False(userMgr.HasUser("sleep"));
			// Showing a name that isn't hidden returns false.
			Assert.False(userMgr.ShowUser("sleep"));
		}
	}
}
