/*
 * Checks LicenseMgr and RegisterForm, starting from a registry without the ObneZo key under
 * HKEY_CURRENT_USER, as on a first run. The form is driven through its menu items, and its labels
 * are read by control name. LicenseMgr's string encoding, serial formula and evaluation count are
 * called directly.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using ObneZo;
using Xunit;

namespace ObneZo.Tests
{
	public class LicenseTests
	{
		/// <summary>
		/// Leaves the registry as a new install has it.
		/// </summary>
		public static void ClearRegistry()
		{
			// With false, a missing key is not an error, so clearing an already clean registry
			// passes.
			Registry.CurrentUser.DeleteSubKeyTree("ObneZo", false);
		}

		[Fact]
		public void RegisterFormRefusesAWrongCodeAndAnEmptyField()
		{
			ClearRegistry();
			RegisterForm form = new RegisterForm();
			form.Show();

			form.Controls["textBoxCode"].Text = "";
			form.Menu.MenuItems[0].PerformClick();
			Assert.Equal("Invalid code!", form.Controls["labelResult"].Text);
			// A refused code must leave no Code value written.
			Assert.Null(Registry.GetValue("HKEY_CURRENT_USER\\ObneZo", "Code", null));

			// No code the owner's name can give is below 960.
			form.Controls["textBoxCode"].Text = "1";
			form.Menu.MenuItems[0].PerformClick();
			Assert.Equal("Invalid code!", form.Controls["labelResult"].Text);
			Assert.True(form.Visible);
			Assert.False(LicenseMgr.IsRegistered());

			form.Menu.MenuItems[1].PerformClick();
			// Cancel closes a form shown with Show, and such a form is disposed on Close.
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void StoredStringsDecodeToWhatWasEncoded()
		{
			Assert.Equal("bdface", LicenseMgr.EncodeString("abcdef"));
			Assert.Equal("abcdef", LicenseMgr.DecodeString(LicenseMgr.EncodeString("abcdef")));
			// Besides the pinned six-letter case, odd lengths and a single character must come
			// back unchanged.
			Assert.Equal("abcde", LicenseMgr.DecodeString(LicenseMgr.EncodeString("abcde")));
			Assert.Equal("a", LicenseMgr.DecodeString(LicenseMgr.EncodeString("a")));
		}

		[Fact]
		public void SerialIsThreeTimesTheSumOfTheFirstAndLastFiveCharactersPlus960()
		{
			// Fewer than five characters are counted once each: (97+98+99)*3+960 = 1842.
			Assert.Equal((97u + 98 + 99) * 3 + 960, LicenseMgr.CalcSerial("abc"));
			// With sixteen characters, only a to e and l to p are summed.
			Assert.Equal((97u + 98 + 99 + 100 + 101 + 108 + 109 + 110 + 111 + 112) * 3 + 960, LicenseMgr.CalcSerial("abcdefghijklmnop"));
		}

		[Fact]
		public void EvaluationLastsThirtyDaysFromTheFirstRun()
		{
			ClearRegistry();
			Assert.Equal(30, LicenseMgr.GetEvaluateDays());

			// A first run 31 days ago is past the 30 days, and the count is expected to be 0
			// rather than negative.
			Registry.SetValue("HKEY_CURRENT_USER\\ObneZo", "Date", LicenseMgr.EncodeString(DateTime.Now.AddDays(-31).ToString()));
			Assert.Equal(0, LicenseMgr.GetEvaluateDays());
		}

		[Fact]
		public void NotRegisteredWithoutACodeOrWithAWrongOne()
		{
			ClearRegistry();
			Assert.False(LicenseMgr.IsRegistered());

			LicenseMgr.ValidateSerial(1);
			Assert.False(LicenseMgr.IsRegistered());
		}
	}
}
