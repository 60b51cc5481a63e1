/*
 * Runs a single-window task list: MainForm fills a TaskListControl with ProcessMgr entries and
 * lets the user activate, hide or kill them from menus. A 300 ms timer samples the G sensor and
 * treats a large jump in the scaled Y reading as a shake. A shake refreshes the list, checks the
 * evaluation state, and then either switches to the next window or brings up the task manager.
 * Settings live in the shared RenvotoUserMgr: they are loaded on Load, edited through OptionForm
 * and saved on Closing. OptionForm copies them into its controls when built and writes them back
 * only when closed with OK.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Sensors;
using System.IO;

namespace ObneZo
{
	/// <summary>
	/// Entry point that runs MainForm on the message loop until the form closes or Application.Exit
	/// is called.
	/// </summary>
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}

	/// <summary>
	/// Modal settings dialog working on MainForm's m_UserMgr. Its lifetime is: the constructor
	/// copies settings in, ShowDialog runs, and Closing copies them back on OK.
	/// </summary>
	public class OptionForm : System.Windows.Forms.Form
	{
		private MainForm m_mainForm;

		// Constructor
		public OptionForm(System.Windows.Forms.Form mainForm)
		{
			InitializeComponent();

			// The cast throws InvalidCastException unless the caller passes a MainForm, because
			// the settings are reached through its public m_UserMgr.
			m_mainForm = (MainForm)mainForm;

			checkBoxAutoSwitch.Checked = m_mainForm.m_UserMgr.m_bAutoSwitch;
			checkBoxAutoRefresh.Checked = m_mainForm.m_UserMgr.m_bAutoRefresh;
			checkBoxSelectToActive.Checked = m_mainForm.m_UserMgr.m_bSelectToActive;
			checkBoxShowHidden.Checked = m_mainForm.m_UserMgr.m_bShowHidden;
			// NumericUpDown.Value throws if the stored value lies outside the control's range,
			// which is 0 to 1000 for threshold and 0 to 5000 for cool time, so settings loaded
			// from file must stay within those bounds.
			numericUpDownThreshold.Value = m_mainForm.m_UserMgr.m_iThreshold;
			numericUpDownCoolTime.Value = m_mainForm.m_UserMgr.m_iCoolTime;
		}

		// Dispose the form 
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.checkBoxAutoSwitch = new System.Windows.Forms.CheckBox();
			this.checkBoxSelectToActive = new System.Windows.Forms.CheckBox();
			this.numericUpDownThreshold = new System.Windows.Forms.NumericUpDown();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.numericUpDownCoolTime = new System.Windows.Forms.NumericUpDown();
			this.checkBoxAutoRefresh = new System.Windows.Forms.CheckBox();
			this.checkBoxShowHidden = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "OK";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Text = "Cancel";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// checkBoxAutoSwitch
			// 
			this.checkBoxAutoSwitch.Location = new System.Drawing.Point(3, 3);
			this.checkBoxAutoSwitch.Name = "checkBoxAutoSwitch";
			this.checkBoxAutoSwitch.Size = new System.Drawing.Size(234, 20);
			this.checkBoxAutoSwitch.TabIndex = 0;
			this.checkBoxAutoSwitch.Text = "Auto Swtich";
			// 
			// checkBoxSelectToActive
			// 
			this.checkBoxSelectToActive.Location = new System.Drawing.Point(3, 29);
			this.checkBoxSelectToActive.Name = "checkBoxSelectToActive";
			this.checkBoxSelectToActive.Size = new System.Drawing.Size(234, 20);
			this.checkBoxSelectToActive.TabIndex = 1;
			this.checkBoxSelectToActive.Text = "Select To Switch";
			// 
			// numericUpDownThreshold
			// 
			this.numericUpDownThreshold.Location = new System.Drawing.Point(81, 121);
			this.numericUpDownThreshold.Maximum = new System.Decimal(new int[] { 1000, 0, 0, 0 });
			this.numericUpDownThreshold.Name = "numericUpDownThreshold";
			this.numericUpDownThreshold.Size = new System.Drawing.Size(71, 22);
			this.numericUpDownThreshold.TabIndex = 2;
			this.numericUpDownThreshold.Value = new System.Decimal(new int[] { 450, 0, 0, 0 });
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 123);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 20);
			this.label1.Text = "Threshold";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 151);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(71, 20);
			this.label2.Text = "CoolTime";
			// 
			// numericUpDownCoolTime
			// 
			this.numericUpDownCoolTime.Location = new System.Drawing.Point(81, 149);
			this.numericUpDownCoolTime.Maximum = new System.Decimal(new int[] { 5000, 0, 0, 0 });
			this.numericUpDownCoolTime.Name = "numericUpDownCoolTime";
			this.numericUpDownCoolTime.Size = new System.Drawing.Size(71, 22);
			this.numericUpDownCoolTime.TabIndex = 4;
			this.numericUpDownCoolTime.Value = new System.Decimal(new int[] { 1000, 0, 0, 0 });
			// 
			// checkBoxAutoRefresh
			// 
			this.checkBoxAutoRefresh.Location = new System.Drawing.Point(3, 55);
			this.checkBoxAutoRefresh.Name = "checkBoxAutoRefresh";
			this.checkBoxAutoRefresh.Size = new System.Drawing.Size(234, 20);
			this.checkBoxAutoRefresh.TabIndex = 6;
			this.checkBoxAutoRefresh.Text = "Auto Refresh";
			// 
			// checkBoxShowHidden
			// 
			this.checkBoxShowHidden.Location = new System.Drawing.Point(4, 81);
			this.checkBoxShowHidden.Name = "checkBoxShowHidden";
			this.checkBoxShowHidden.Size = new System.Drawing.Size(233, 20);
			this.checkBoxShowHidden.TabIndex = 9;
			this.checkBoxShowHidden.Text = "Show Hidden Processes";
			// 
			// OptionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.checkBoxShowHidden);
			this.Controls.Add(this.checkBoxAutoRefresh);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.numericUpDownCoolTime);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.numericUpDownThreshold);
			this.Controls.Add(this.checkBoxSelectToActive);
			this.Controls.Add(this.checkBoxAutoSwitch);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "OptionForm";
			this.Text = "ObneZo";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OptionForm_Closing);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Setting DialogResult before Close is what tells OptionForm_Closing to commit the edits.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Runs on every close path. Only DialogResult.OK copies the controls back and sets
		/// m_bDirty, which MainForm checks before rebuilding the list; Cancel or any other close
		/// leaves the settings untouched.
		/// </summary>
		private void OptionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (DialogResult == DialogResult.OK)
			{
				m_mainForm.m_UserMgr.m_bAutoSwitch = checkBoxAutoSwitch.Checked;
				m_mainForm.m_UserMgr.m_bAutoRefresh = checkBoxAutoRefresh.Checked;
				m_mainForm.m_UserMgr.m_bSelectToActive = checkBoxSelectToActive.Checked;
				m_mainForm.m_UserMgr.m_bShowHidden = checkBoxShowHidden.Checked;
				m_mainForm.m_UserMgr.m_iThreshold = (int)numericUpDownThreshold.Value;
				m_mainForm.m_UserMgr.m_iCoolTime = (int)numericUpDownCoolTime.Value;
				m_mainForm.m_UserMgr.m_bDirty = true;
			}
		}

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.CheckBox checkBoxAutoSwitch;
		private System.Windows.Forms.CheckBox checkBoxSelectToActive;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.NumericUpDown numericUpDownThreshold;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numericUpDownCoolTime;
		private System.Windows.Forms.CheckBox checkBoxAutoRefresh;
		private System.Windows.Forms.CheckBox checkBoxShowHidden;
	}

	/// <summary>
	/// Summary description for MainForm.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Polls the G sensor. It is created in MainForm_Load and stopped in MainForm_Closing
		/// before the sensors are disposed.
		/// </summary>
		private System.Windows.Forms.Timer m_SensorTimer;
		/// <summary>
		/// Reading from the previous tick; each tick compares its Y against this one to detect a
		/// shake.
		/// </summary>
		private Sensors.GVector m_lastGV;
		/// <summary>
		/// Set around programmatic selection changes so listBoxLog_SelectedIndexChanged does not
		/// activate windows while the list is rebuilt or the context menu selects a row.
		/// </summary>
		private bool m_bMuteSelChangeHandler = false;

		/// <summary>
		/// Milliseconds left before another shake is accepted. Each timer tick subtracts the
		/// interval while it is above zero.
		/// </summary>
		private int m_iCoolTimCounter = 0;
		private TaskListControl listBoxLog;
		/// <summary>
		/// Shared settings and the set of process names checked by HasUser; OptionForm reads and
		/// writes these fields directly.
		/// </summary>
		public  RenvotoUserMgr m_UserMgr = new RenvotoUserMgr();
		Sensors.IGSensor myGSensor = Sensors.GSensorFactory.CreateGSensor();

		private void NavSensor_Rotated(double rotationsPerSecond, double radialDelta)
		{
			if (rotationsPerSecond > 0)
			{

			}
		}
		private Sensors.HTCNavSensor myNavSensor = null;
		/// <summary>
		/// Nav sensor setup is optional: any exception is swallowed and myNavSensor stays null,
		/// which DestroySensors tolerates.
		/// </summary>
		private void InitializeSensors()
		{
			try
			{
				myNavSensor = new HTCNavSensor(this);
				myNavSensor.Rotated += new NavSensorMoveHandler(NavSensor_Rotated);
			}
			catch (Exception)
			{

			}
		}
		/// <summary>
		/// Each sensor is disposed once and then nulled, so a second call does nothing.
		/// </summary>
		private void DestroySensors()
		{
			if (myGSensor != null)
			{
				myGSensor.Dispose();
				myGSensor = null;
			}
			if (myNavSensor != null)
			{
				myNavSensor.Dispose();
				myNavSensor = null;
			}
		}
		/// <summary>
		/// With no G sensor the zero vector is returned, so consecutive readings never differ and
		/// no shake is detected. Real readings are scaled by 50 before the threshold comparison in
		/// SensorTimer_Tick.
		/// </summary>
		private Sensors.GVector GetSensorVector()
		{
			if (myGSensor == null)
			{
				return new Sensors.GVector(0, 0, 0);
			}
			Sensors.GVector gv = this.myGSensor.GetGVector().Scale(50);
			return gv;
		}
		/// <summary>
		/// Rebuilds the list from ProcessMgr.GetProcesses, passing procIdKill through (IntPtr.Zero
		/// when nothing was just killed). The selection handler is muted for the whole rebuild so
		/// restoring the selection does not activate a window. Items whose name m_UserMgr holds are
		/// flagged checked, which TaskListControl draws in gray.
		/// </summary>
		public void RefreshProcessList(IntPtr procIdKill )
		{
			m_bMuteSelChangeHandler = true;
			int iSelIndex = listBoxLog.SelectedIndex;
			listBoxLog.ClearList();
			ProcessMgr [] arrayProcMgr = ProcessMgr.GetProcesses(m_UserMgr, procIdKill);
			foreach (ProcessMgr procMgr in arrayProcMgr)
			{
				TaskListItem item = new TaskListItem(procMgr.ProcessName, procMgr.FilePath, procMgr, m_UserMgr.HasUser(procMgr.ProcessName));
				item.Icon = Utils.GetFileIcon(procMgr.FilePath, false);
				listBoxLog.AddItem(item);

			}
			// Restore the previous row if it still exists, otherwise fall back to row 0. Example:
			// row 5 was selected and the list shrinks to 4 items, so row 0 is chosen. On an empty
			// list the setter rejects 0 and the selection stays at -1 from ClearList.
			if (iSelIndex >= 0 && iSelIndex < listBoxLog.Items.Count)
			{
				listBoxLog.SelectedIndex = iSelIndex;
			}
			else
			{
				listBoxLog.SelectedIndex = 0;
			}
			m_bMuteSelChangeHandler = false;
		}
		/// <summary>
		/// Returns false only when the evaluation has run out; registered copies and evaluations
		/// with more than 28 days left pass without any prompt.
		/// </summary>
		private bool CheckRegistration()
		{
			bool bRegistered = LicenseMgr.IsRegistered();
			if (!bRegistered)
			{
				int iDays = LicenseMgr.GetEvaluateDays();
				if (iDays > 28)
				{
					return true;
				}
				else if (iDays < 1)
				{
					ProcessMgr.ActiveTaskMgr();
					MessageBox.Show("Evaluation expired!", "Renvoto TaskMgr");
					return false;
				}
				else
				{
					// With 1 to 28 days left the register form appears with probability (30 -
					// days)/30. Example: with 10 days left, Next(30) yields 0..29 and values 0..19
					// show it, 20 of 30. The shake action still proceeds either way.
					Random r = new Random();
					int iRandom = r.Next(30);
					if (iRandom < (30 - iDays))
					{
						RegisterForm regForm = new RegisterForm();
						regForm.Show();
						return true;
					}
				}
			}
			return true;
		}
		public MainForm()
		{

			//           
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// The list is created in code and takes the bounds of the hidden placeholder label
			// lblListPos, which is then removed from the form.
			listBoxLog = new ObneZo.TaskListControl();
			this.listBoxLog.Name = "listBoxLog";
			this.listBoxLog.TabIndex = 1;
			this.listBoxLog.Left = this.lblListPos.Left;
			this.listBoxLog.Top = this.lblListPos.Top;
			this.listBoxLog.Width = this.lblListPos.Width;
			this.listBoxLog.Height = this.lblListPos.Height;
			this.listBoxLog.SelectedIndexChanged += new EventHandler(listBoxLog_SelectedIndexChanged);
			this.listBoxLog.ContextMenu = this.contextMenu1;
			this.Controls.Add(this.listBoxLog);
			this.Controls.Remove(this.lblListPos);
		}
		/// <summary>
		/// Activates the newly selected process only for user-driven changes and only when the
		/// SelectToActive option is on.
		/// </summary>
		private void listBoxLog_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (m_bMuteSelChangeHandler)
			{
				return;
			}
			if (m_UserMgr.m_bSelectToActive)
			{
				ActiveSelectedWindow();
			}
		}

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			// Read App Path
			string asmPath	= System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			// If the file is missing, LoadUsers returns false and the defaults in RenvotoUserMgr
			// stay in effect.
			string configXmlFile = Path.Combine(asmPath, "User\\User.xml");
			m_UserMgr.LoadUsers(configXmlFile);
			RefreshProcessList(IntPtr.Zero);
			// The timer starts only after the list is filled and ticks every 300 ms;
			// SensorTimer_Tick subtracts that same interval from the cooldown.
			m_SensorTimer = new System.Windows.Forms.Timer();
			m_SensorTimer.Enabled = true;
			m_SensorTimer.Interval = 300;
			m_SensorTimer.Tick += new EventHandler(SensorTimer_Tick);
			InitializeSensors();
		}


		/// <summary>
		/// The timer is stopped first so no tick reads a sensor after DestroySensors has disposed
		/// it; settings are saved last.
		/// </summary>
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			m_SensorTimer.Enabled = false;
			DestroySensors();
			m_UserMgr.SaveUsers();
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			ActiveSelectedWindow();
		}

		private void menuItem8_Click(object sender, System.EventArgs e)
		{
			this.Close();
			Application.Exit();
		}

		/// <summary>
		/// Hide or unhide is chosen from the menu text that contextMenu1_Popup set, and the list is
		/// then rebuilt so the checked state updates.
		/// </summary>
		private void menuItem3_Click_1(object sender, EventArgs e)
		{
			TaskListItem item = (TaskListItem)listBoxLog.SelectedItem;
			if (item == null)
			{
				return;
			}
			ProcessMgr procMgr = (ProcessMgr)item.Data;
			if (procMgr == null)
			{
				return;
			}
			if ("Hide" == menuItem3.Text)
			{
				this.m_UserMgr.HideUser(procMgr.ProcessName);
			}
			else
			{
				this.m_UserMgr.ShowUser(procMgr.ProcessName);
			}
			RefreshProcessList(IntPtr.Zero);
		}

		/// <summary>
		/// After Kill, the killed process id is handed to RefreshProcessList, which passes it on to
		/// GetProcesses.
		/// </summary>
		private void menuItem4_Click_1(object sender, EventArgs e)
		{
			TaskListItem item = (TaskListItem)listBoxLog.SelectedItem;
			if (item == null)
			{
				return;
			}
			ProcessMgr procMgr = (ProcessMgr)item.Data;
			if (procMgr == null)
			{
				return;
			}
			procMgr.Kill();
			RefreshProcessList(procMgr.ProcessId);
		}

		/// <summary>
		/// Selects the row under the pointer with the selection handler muted, so opening the menu
		/// never activates that process. The Hide entry is then relabelled according to whether the
		/// name is already in m_UserMgr.
		/// </summary>
		private void contextMenu1_Popup(object sender, EventArgs e)
		{
			m_bMuteSelChangeHandler = true;
			listBoxLog.SelectItemUnderMouse();
			m_bMuteSelChangeHandler = false;

			TaskListItem item = (TaskListItem)listBoxLog.SelectedItem;
			if (item == null)
			{
				return;
			}
			ProcessMgr procMgr = (ProcessMgr)item.Data;
			if (procMgr == null)
			{
				return;
			}
			if (m_UserMgr.HasUser(procMgr.ProcessName))
			{
				menuItem3.Text = "UnHide";
			}
			else
			{
				menuItem3.Text = "Hide";
			}
		}

		private void menuItem7_Click(object sender, EventArgs e)
		{
			this.RefreshProcessList(IntPtr.Zero);
		}

		/// <summary>
		/// The list is rebuilt only when the dialog returned OK and m_bDirty is set.
		/// </summary>
		private void menuItem6_Click(object sender, EventArgs e)
		{
			OptionForm frm = new OptionForm(this);
			if (frm.ShowDialog() == DialogResult.OK)
			{
				if (m_UserMgr.m_bDirty)
				{
					this.RefreshProcessList(IntPtr.Zero);
				}
			}
		}

		private void menuItem5_Click(object sender, EventArgs e)
		{
			RegisterForm regForm = new RegisterForm();
			regForm.Show();
		}
		/// <summary>
		/// Does nothing on an empty list, with no selection, or when the item carries no
		/// ProcessMgr.
		/// </summary>
		public void ActiveSelectedWindow()
		{
			if (listBoxLog.Items.Count <= 0)
			{
				return;
			}
			TaskListItem item = (TaskListItem)listBoxLog.SelectedItem;
			if (item == null)
			{
				return;
			}
			ProcessMgr procMgr = (ProcessMgr)item.Data;
			if (procMgr == null)
			{
				return;
			}
			procMgr.Activate();
		}
		/// <summary>
		/// Cycles through the list. With one row, it toggles between that process and the task
		/// manager, or between the task manager and the desktop when the lone row is the task
		/// manager itself. Otherwise it selects the next row, wrapping to 0, and activates it.
		/// </summary>
		public void ActiveNextWindow()
		{
			if (listBoxLog.Items.Count <= 0)
			{
				return;
			}
			if (listBoxLog.Items.Count < 2)
			{
				TaskListItem item0 = (TaskListItem)listBoxLog.Items[0];
				if (item0 != null)
				{
					ProcessMgr procMgr = (ProcessMgr)item0.Data;
					if (procMgr != null)
					{
						if (procMgr.IsTaskMgr())
						{
							if (procMgr.IsActived())
							{
								ProcessMgr.ActiveDesktop();
							}
							else
							{
								ProcessMgr.ActiveTaskMgr();
							}
						}
						else
						{
							if (procMgr.IsActived())
							{
								ProcessMgr.ActiveTaskMgr();
							}
							else
							{
								procMgr.Activate();
							}
						}
						return;
					}
				}
			}
			// Example: with 3 rows and row 2 selected this gives 3, which wraps to row 0. If the
			// lone row carries no ProcessMgr, this path runs and reselects row 0.
			int iNextIndex = listBoxLog.SelectedIndex + 1;
			if (iNextIndex >= listBoxLog.Items.Count)
			{
				listBoxLog.SelectedIndex = 0;
				ActiveSelectedWindow();
			}
			else
			{
				listBoxLog.SelectedIndex = iNextIndex;
				ActiveSelectedWindow();
			}
		}
		/// <summary>
		/// Order matters: the list is refreshed before the evaluation check, so an auto-refresh
		/// happens even when the check fails and the switch is skipped.
		/// </summary>
		public void SensorAction()
		{
			if (m_UserMgr.m_bAutoRefresh)
			{
				RefreshProcessList(IntPtr.Zero);
			}
			if (!CheckRegistration())
			{
				return;
			}
			if (m_UserMgr.m_bAutoSwitch)
			{
				ActiveNextWindow();
			}
			else
			{
				ProcessMgr.ActiveTaskMgr();
			}
		}
		/// <summary>
		/// Cooldown: after a shake the counter is set to m_iCoolTime, and each tick subtracts the
		/// 300 ms interval; detection resumes once it reaches zero or below. Example: a cool time
		/// of 1000 gives 700, 400, 100, then -200, so the fourth tick after the shake can trigger
		/// again.
		/// </summary>
		public void SensorTimer_Tick(object sender, EventArgs eArgs)
		{
			if (m_iCoolTimCounter > 0)
			{
				m_iCoolTimCounter -= m_SensorTimer.Interval;
			}
			GVector gv = GetSensorVector();
			if (m_iCoolTimCounter <= 0)
			{
				// Only the Y component is compared, as the absolute change since the previous
				// tick. With the default threshold of 450 and the scale of 50, the raw Y reading
				// must change by more than 9.
				double dScale = Math.Abs(gv.Y - m_lastGV.Y);
				if (dScale > m_UserMgr.m_iThreshold)
				{
					m_iCoolTimCounter = m_UserMgr.m_iCoolTime;
					SensorAction();
				}
			}
			// m_lastGV updates on every tick, including during cooldown, so a shake is measured
			// against the reading from one tick earlier rather than the one before the cooldown.
			m_lastGV = gv;
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.lblListPos = new System.Windows.Forms.Label();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "Active";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.MenuItems.Add(this.menuItem5);
			this.menuItem2.MenuItems.Add(this.menuItem6);
			this.menuItem2.MenuItems.Add(this.menuItem7);
			this.menuItem2.MenuItems.Add(this.menuItem8);
			this.menuItem2.Text = "Menu";
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "Register";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);

			this.menuItem6.Text = "Option";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "Refresh";
			this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Text = "Exit";
			this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
			// 
			// lblListPos
			// 
			this.lblListPos.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblListPos.Location = new System.Drawing.Point(0, 0);
			this.lblListPos.Name = "lblListPos";
            this.lblListPos.Size = new System.Drawing.Size(240, 268);
			this.lblListPos.Visible = false;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.Add(this.menuItem3);
			this.contextMenu1.MenuItems.Add(this.menuItem4);
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// menuItem3
			// 
			this.menuItem3.Text = "Hide";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click_1);
			// 
			// menuItem4
			// 
			this.menuItem4.Text = "Kill";
			this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click_1);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblListPos);
			this.Menu = this.mainMenu1;
			this.Name = "MainForm";
			this.Text = "ObneZo";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.Label lblListPos;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem4;
	}
}
