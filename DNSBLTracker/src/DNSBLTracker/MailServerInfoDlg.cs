/*
 * Edits one mail-server record: the second constructor copies a MailServerInfo into the fields,
 * and after an OK close the caller reads the edited values back through the properties, which read
 * the controls directly. For a new entry the query box starts ticked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// Adds or edits one of My Mail Servers: its name, IP address, description and whether it is
	/// queried.
	/// </summary>
	public class MailServerInfoDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Label lblIP;
		private System.Windows.Forms.Label lblDesc;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.TextBox txtIP;
		private System.Windows.Forms.TextBox txtDesc;
		private System.Windows.Forms.CheckBox chkChecked;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public MailServerInfoDlg()
		{
			InitializeComponent();
		}

		public MailServerInfoDlg(MailServerInfo SvrInfo) : this()
		{
			txtName.Text = SvrInfo.m_sServerName;
			txtIP.Text = SvrInfo.m_sIP;
			txtDesc.Text = SvrInfo.m_sDesc;
			chkChecked.Checked = SvrInfo.m_bChecked;
		}

		public string MailServerName
		{
			get { return txtName.Text.Trim(); }
		}

		public string MailServerIP
		{
			get { return txtIP.Text.Replace(" ", ""); }
		}

		public string MailServerDesc
		{
			get { return txtDesc.Text.Trim(); }
		}

		public bool Checked
		{
			get { return chkChecked.Checked; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.lblIP = new System.Windows.Forms.Label();
			this.lblDesc = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.txtIP = new System.Windows.Forms.TextBox();
			this.txtDesc = new System.Windows.Forms.TextBox();
			this.chkChecked = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(12, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(80, 16);
			this.lblName.Text = "Mail server:";
			// 
			// lblIP
			// 
			this.lblIP.Location = new System.Drawing.Point(12, 44);
			this.lblIP.Name = "lblIP";
			this.lblIP.Size = new System.Drawing.Size(80, 16);
			this.lblIP.Text = "IP address:";
			// 
			// lblDesc
			// 
			this.lblDesc.Location = new System.Drawing.Point(12, 72);
			this.lblDesc.Name = "lblDesc";
			this.lblDesc.Size = new System.Drawing.Size(80, 16);
			this.lblDesc.Text = "Description:";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(96, 12);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(240, 20);
			// 
			// txtIP
			// 
			this.txtIP.Location = new System.Drawing.Point(96, 40);
			this.txtIP.Name = "txtIP";
			this.txtIP.Size = new System.Drawing.Size(240, 20);
			// 
			// txtDesc
			// 
			this.txtDesc.Location = new System.Drawing.Point(96, 68);
			this.txtDesc.Name = "txtDesc";
			this.txtDesc.Size = new System.Drawing.Size(240, 20);
			// 
			// chkChecked
			// 
			this.chkChecked.Checked = true;
			this.chkChecked.Location = new System.Drawing.Point(96, 96);
			this.chkChecked.Name = "chkChecked";
			this.chkChecked.Size = new System.Drawing.Size(240, 20);
			this.chkChecked.Text = "Query this mail server";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(168, 128);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(256, 128);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 24);
			this.btnCancel.Text = "Cancel";
			// 
			// MailServerInfoDlg
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(348, 164);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblIP);
			this.Controls.Add(this.lblDesc);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.txtIP);
			this.Controls.Add(this.txtDesc);
			this.Controls.Add(this.chkChecked);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MailServerInfoDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Mail Server";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
