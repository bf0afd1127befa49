/*
 * Shows the issues text gathered by an AnalyzeQueries object in a read-only rich text box, with a
 * single Done button that serves as both accept and cancel button, so Enter and Escape both close
 * it with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// Summary description for ConclusionDlg.
	/// </summary>
	public class ConclusionDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox rtxtConclusion;
		private System.Windows.Forms.Button btnDone;
		private System.Windows.Forms.Panel pnlButtonBase;
		private System.Windows.Forms.Panel pnlRTextBase;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConclusionDlg()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConclusionDlg));
			this.rtxtConclusion = new System.Windows.Forms.RichTextBox();
			this.pnlButtonBase = new System.Windows.Forms.Panel();
			this.btnDone = new System.Windows.Forms.Button();
			this.pnlRTextBase = new System.Windows.Forms.Panel();
			this.pnlButtonBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// rtxtConclusion
			// 
			this.rtxtConclusion.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtxtConclusion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rtxtConclusion.ForeColor = System.Drawing.SystemColors.WindowText;
			this.rtxtConclusion.Location = new System.Drawing.Point(0, 0);
			this.rtxtConclusion.Name = "rtxtConclusion";
			this.rtxtConclusion.ReadOnly = true;
			this.rtxtConclusion.Size = new System.Drawing.Size(592, 366);
			this.rtxtConclusion.TabIndex = 0;
			this.rtxtConclusion.Text = "";
			this.rtxtConclusion.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.rtxtConclusion_LinkClicked);
			// 
			// pnlButtonBase
			// 
			this.pnlButtonBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlButtonBase.Controls.Add(this.btnDone);
			this.pnlButtonBase.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtonBase.DockPadding.All = 5;
			this.pnlButtonBase.Location = new System.Drawing.Point(0, 366);
			this.pnlButtonBase.Name = "pnlButtonBase";
			this.pnlButtonBase.Size = new System.Drawing.Size(592, 40);
			this.pnlButtonBase.TabIndex = 1;
			// 
			// btnDone
			// 
			this.btnDone.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnDone.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnDone.Location = new System.Drawing.Point(508, 5);
			this.btnDone.Name = "btnDone";
			this.btnDone.Size = new System.Drawing.Size(75, 26);
			this.btnDone.TabIndex = 0;
			this.btnDone.Text = "Done";
			// 
			// pnlRTextBase
			// 
			this.pnlRTextBase.BackColor = System.Drawing.SystemColors.Desktop;
			this.pnlRTextBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlRTextBase.Location = new System.Drawing.Point(0, 0);
			this.pnlRTextBase.Name = "pnlRTextBase";
			this.pnlRTextBase.Size = new System.Drawing.Size(592, 366);
			this.pnlRTextBase.TabIndex = 2;
			// 
			// ConclusionDlg
			// 
			this.AcceptButton = this.btnDone;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnDone;
			this.ClientSize = new System.Drawing.Size(592, 406);
			this.Controls.Add(this.rtxtConclusion);
			this.Controls.Add(this.pnlRTextBase);
			this.Controls.Add(this.pnlButtonBase);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimizeBox = false;
			this.Name = "ConclusionDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Alerts";
			this.pnlButtonBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Call this before showing the dialog, since the text box starts empty; a null AQ throws
		/// when IssuesText is read.
		/// </summary>
		public void SetAQ(AnalyzeQueries AQ)
		{
			this.rtxtConclusion.Text = AQ.IssuesText;
		}

		private void rtxtConclusion_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			// The clicked link's text is passed to Help as the help file location, so clicking a
			// link opens that file's index.
			Help.ShowHelpIndex(this, e.LinkText);
		}

	}
}
