/*
 * Reads a text resource of this assembly by name and shows it read-only, as RTF when the text
 * starts with the RTF header and as plain text otherwise; I Accept or Enter closes the dialog with
 * OK, and Decline or Escape closes it with Cancel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// Shows a licence, an embedded resource of this assembly; OK (Accept) means the user accepts
	/// it.
	/// </summary>
	public class LicenseDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox rtxtLicense;
		private System.Windows.Forms.Panel pnlButtonBase;
		private System.Windows.Forms.Button btnAccept;
		private System.Windows.Forms.Button btnDecline;

		public LicenseDlg(frmMain MainForm, string sLicenseResName)
		{
			InitializeComponent();

			// GetManifestResourceStream returns null when no resource has this name, and the
			// StreamReader constructor then throws.
			Stream str = GetType().Assembly.GetManifestResourceStream(sLicenseResName);
			string sLicense = new StreamReader(str).ReadToEnd();
			if (sLicense.StartsWith("{\\rtf"))
				rtxtLicense.Rtf = sLicense;
			else
				rtxtLicense.Text = sLicense;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.rtxtLicense = new System.Windows.Forms.RichTextBox();
			this.pnlButtonBase = new System.Windows.Forms.Panel();
			this.btnAccept = new System.Windows.Forms.Button();
			this.btnDecline = new System.Windows.Forms.Button();
			this.pnlButtonBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtxtLicense
			// 
			this.rtxtLicense.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtxtLicense.Name = "rtxtLicense";
			this.rtxtLicense.ReadOnly = true;
			// 
			// pnlButtonBase
			// 
			this.pnlButtonBase.Controls.Add(this.btnAccept);
			this.pnlButtonBase.Controls.Add(this.btnDecline);
			this.pnlButtonBase.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtonBase.Name = "pnlButtonBase";
			this.pnlButtonBase.Size = new System.Drawing.Size(520, 40);
			// 
			// btnAccept
			// 
			this.btnAccept.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnAccept.Location = new System.Drawing.Point(344, 8);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.Size = new System.Drawing.Size(80, 24);
			this.btnAccept.Text = "I Accept";
			// 
			// btnDecline
			// 
			this.btnDecline.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnDecline.Location = new System.Drawing.Point(432, 8);
			this.btnDecline.Name = "btnDecline";
			this.btnDecline.Size = new System.Drawing.Size(80, 24);
			this.btnDecline.Text = "Decline";
			// 
			// LicenseDlg
			// 
			this.AcceptButton = this.btnAccept;
			this.CancelButton = this.btnDecline;
			this.ClientSize = new System.Drawing.Size(520, 400);
			this.Controls.Add(this.rtxtLicense);
			this.Controls.Add(this.pnlButtonBase);
			this.Name = "LicenseDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "License Agreement";
			this.pnlButtonBase.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
