/*
 * Shows the owner name and either "Registered" or the evaluation days left, all read from
 * LicenseMgr once when the form is made, and takes a registration code. OK parses the field as an
 * int and passes it to LicenseMgr.ValidateSerial, then asks IsRegistered. Only a registered result
 * closes the form with DialogResult.OK; anything else leaves it open with "Invalid code!". Cancel
 * closes it with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;

namespace ObneZo
{
	/// <summary>
	/// Shows the owner the code belongs to and the evaluation days left, and takes the
	/// registration code. LicenseMgr decides whether the kept code is valid.
	/// </summary>
	public class RegisterForm : System.Windows.Forms.Form
	{
		// Constructor
		public RegisterForm()
		{
			InitializeComponent();

			labelOwner.Text = "Owner: " + LicenseMgr.GetOwnerName();
			if (LicenseMgr.IsRegistered())
			{
				labelStatus.Text = "Registered";
			}
			else
			{
				labelStatus.Text = "Evaluation days left: " + LicenseMgr.GetEvaluateDays().ToString();
			}
		}

		// Dispose the form 
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// InitializeComponent never assigns components, so this check keeps Dispose from
				// touching a null field.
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
			this.labelOwner = new System.Windows.Forms.Label();
			this.labelStatus = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxCode = new System.Windows.Forms.TextBox();
			this.labelResult = new System.Windows.Forms.Label();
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
			// labelOwner
			// 
			this.labelOwner.Location = new System.Drawing.Point(4, 4);
			this.labelOwner.Name = "labelOwner";
			this.labelOwner.Size = new System.Drawing.Size(233, 20);
			// 
			// labelStatus
			// 
			this.labelStatus.Location = new System.Drawing.Point(4, 30);
			this.labelStatus.Name = "labelStatus";
			this.labelStatus.Size = new System.Drawing.Size(233, 20);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 20);
			this.label1.Text = "Code";
			// 
			// textBoxCode
			// 
			this.textBoxCode.Location = new System.Drawing.Point(81, 62);
			this.textBoxCode.Name = "textBoxCode";
			this.textBoxCode.Size = new System.Drawing.Size(156, 22);
			this.textBoxCode.TabIndex = 0;
			// 
			// labelResult
			// 
			this.labelResult.Location = new System.Drawing.Point(4, 96);
			this.labelResult.Name = "labelResult";
			this.labelResult.Size = new System.Drawing.Size(233, 20);
			// 
			// RegisterForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.labelResult);
			this.Controls.Add(this.textBoxCode);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelStatus);
			this.Controls.Add(this.labelOwner);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "RegisterForm";
			this.Text = "ObneZo";
			this.ResumeLayout(false);
		}

		#endregion

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// Only a whole number is kept; anything else, an empty field among them, is refused.
			int iSerial;
			if (int.TryParse(textBoxCode.Text, out iSerial))
			{
				LicenseMgr.ValidateSerial(iSerial);
				// Success is judged by asking LicenseMgr after ValidateSerial has acted. A number
				// that parses but doesn't register therefore falls through to the same message as
				// text that doesn't parse.
				if (LicenseMgr.IsRegistered())
				{
					labelResult.Text = "Registered";
					// DialogResult is set before Close, so a caller using ShowDialog sees OK.
					DialogResult = DialogResult.OK;
					Close();
					return;
				}
			}
			labelResult.Text = "Invalid code!";
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Label labelOwner;
		private System.Windows.Forms.Label labelStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBoxCode;
		private System.Windows.Forms.Label labelResult;
	}
}
