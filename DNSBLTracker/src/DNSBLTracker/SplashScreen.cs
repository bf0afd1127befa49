/*
 * Keeps at most one splash window, held in a static field. ShowSplashScreen creates and paints it
 * only when the field is empty, SetStatus repaints its status line at once, and CloseForm closes
 * it and clears the field, so a later ShowSplashScreen makes a new one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// The start-up and closing screen. Only one shows at a time; SetStatus and CloseForm do
	/// nothing when none shows.
	/// </summary>
	public class SplashScreen : System.Windows.Forms.Form
	{
		private static SplashScreen ms_frmSplash = null;

		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblStatus;

		public SplashScreen()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 16F, System.Drawing.FontStyle.Bold);
			this.lblTitle.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Text = "BL-Monitor";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// lblStatus
			// 
			this.lblStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lblStatus.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(400, 24);
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SplashScreen
			// 
			this.BackColor = System.Drawing.SystemColors.Highlight;
			this.ClientSize = new System.Drawing.Size(400, 200);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashScreen";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		public static Form SplashForm
		{
			get { return ms_frmSplash; }
		}

		public static void ShowSplashScreen()
		{
			if (ms_frmSplash == null)
			{
				ms_frmSplash = new SplashScreen();
				ms_frmSplash.Show();
				// Update paints the window at once, so it shows even while the calling thread
				// stays busy and the message loop doesn't run.
				ms_frmSplash.Update();
			}
		}

		public static void SetStatus(string sStatus)
		{
			if (ms_frmSplash != null)
			{
				ms_frmSplash.lblStatus.Text = sStatus;
				ms_frmSplash.lblStatus.Update();
			}
		}

		public static void CloseForm()
		{
			if (ms_frmSplash != null)
			{
				ms_frmSplash.Close();
				ms_frmSplash = null;
			}
		}

		public static bool IsClosed()
		{
			return (ms_frmSplash == null);
		}
	}
}
