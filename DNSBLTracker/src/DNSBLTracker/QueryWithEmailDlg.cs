/*
 * Asks for one e-mail address: the caller may preset it through EmailAddr and reads it back,
 * untrimmed and unchecked, after Start closes the dialog with OK; Cancel or Escape gives Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// Asks for the address the query summary is mailed to.
	/// </summary>
	public class QueryWithEmailDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblEmailAddr;
		private System.Windows.Forms.TextBox txtEmailAddr;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public QueryWithEmailDlg(frmMain MainForm)
		{
			InitializeComponent();
		}

		public string EmailAddr
		{
			get { return txtEmailAddr.Text; }
			set { txtEmailAddr.Text = value; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblEmailAddr = new System.Windows.Forms.Label();
			this.txtEmailAddr = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblEmailAddr
			// 
			this.lblEmailAddr.Location = new System.Drawing.Point(12, 16);
			this.lblEmailAddr.Name = "lblEmailAddr";
			this.lblEmailAddr.Size = new System.Drawing.Size(320, 16);
			this.lblEmailAddr.Text = "E-mail the summary to:";
			// 
			// txtEmailAddr
			// 
			this.txtEmailAddr.Location = new System.Drawing.Point(12, 36);
			this.txtEmailAddr.Name = "txtEmailAddr";
			this.txtEmailAddr.Size = new System.Drawing.Size(320, 20);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(164, 68);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.Text = "Start";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(252, 68);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.Text = "Cancel";
			// 
			// QueryWithEmailDlg
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(344, 104);
			this.Controls.Add(this.lblEmailAddr);
			this.Controls.Add(this.txtEmailAddr);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "QueryWithEmailDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Query and e-mail the summary";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
