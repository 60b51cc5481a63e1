using System;
using System.Drawing;
using System.Windows.Forms;

namespace ObneZo
{
	static class Program
	{
		[MTAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}

	/// <summary>
	/// Edits the main form's user settings: values are copied in on open and written back only when
	/// closed with OK.
	/// </summary>
	public class OptionForm : System.Windows.Forms.Form
	{
		private MainForm m_mainForm;

		// Constructor
		public OptionForm(System.Windows.Forms.Form mainForm)
		{
			InitializeComponent();

			// Throws InvalidCastException unless the owner passed in is a MainForm.
			m_mainForm = (MainForm)mainForm;

			checkBoxAutoSwitch.Checked = m_mainForm.m_UserMgr.m_bAutoSwitch;
			checkBoxAutoRefresh.Checked = m_mainForm.m_UserMgr.m_bAutoRefresh;
			checkBoxSelectToActive.Checked = m_mainForm.m_UserMgr.m_bSelectToActive;
			checkBoxShowHidden.Checked = m_mainForm.m_UserMgr.m_bShowHidden;
			// Must follow InitializeComponent, because the Value setter rejects numbers outside
			// Minimum..Maximum (0..1000 for threshold, 0..5000 for cool time).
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

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// DialogResult is set before Close so OptionForm_Closing can see which button ended
			// the dialog.
			DialogResult = DialogResult.OK;
			Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void OptionForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancel and any other close leave the settings and m_bDirty untouched.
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
}
