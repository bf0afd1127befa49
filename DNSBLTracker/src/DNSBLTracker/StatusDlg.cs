using System;
using System.Drawing;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// Small modeless window that tells what the program is busy with.
	/// </summary>
	public class StatusDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblStatus;
		public frmMain m_MainForm;

		public StatusDlg(frmMain MainForm, string sStatus)
		{
			InitializeComponent();

			m_MainForm = MainForm;
			lblStatus.Text = sStatus;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblStatus
			// 
			this.lblStatus.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// StatusDlg
			// 
			this.ClientSize = new System.Drawing.Size(320, 64);
			this.ControlBox = false;
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "StatusDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = frmMain.BLM_MSGBOX_TITLE;
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Shows the window, without waiting on it, with the given text.
		/// </summary>
		public void ShowStatus(string sStatus)
		{
			lblStatus.Text = sStatus;
			Show();
			Update();
		}
	}
}
