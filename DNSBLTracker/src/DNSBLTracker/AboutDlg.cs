/*
 * About box whose labels are filled from the main form once the designer layout exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DNSBLTracker
{
	/// <summary>
	/// Names the product, its edition and its version.
	/// </summary>
	public class AboutDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Button btnOK;

		public AboutDlg(frmMain MainForm)
		{
			InitializeComponent();

			// InitializeComponent must run first, since it creates these labels.
			lblProduct.Text = MainForm.m_FSet.IsFree ? frmMain.BLM_TITLE : frmMain.BLM_TITLE_PRO;
			lblVersion.Text = String.Format("Version {0}", frmMain.GetVersionString());
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// btnOK is both accept and cancel button, so Enter and Esc both close with OK.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Location = new System.Drawing.Point(16, 16);
			this.lblProduct.Name = "lblProduct";
			this.lblProduct.Size = new System.Drawing.Size(360, 20);
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(16, 44);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(360, 20);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(296, 76);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.Text = "OK";
			// 
			// AboutDlg
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(392, 112);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About BL-Monitor";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
