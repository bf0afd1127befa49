/*
 * A dialog that shows a sample report picture under a title banner, with two description-and-link
 * pairs and an OK button below it. The caller passes the report description, report link and
 * picture resource name to the constructor and may set the write-only properties before showing
 * the form. The Load handler then applies each non-null value over the designer defaults. Any
 * field still null is filled from its control's default text, so both link handlers always open a
 * non-null address.
 */
namespace DNSBLTracker
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.IO;
	using System.Windows.Forms;

	public class SampleReportDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// A null value in any of these fields means the matching control keeps its designer text.
		/// </summary>
		private string	m_sTitle;
		private string	m_sReportDescText;
		private string	m_sReportDescLink;
		private string	m_sLearnMoreText;
		private string	m_sLearnMoreLink;

		private string	m_sPictureResName;

		private System.Windows.Forms.Panel pnlTitleBase;
		private System.Windows.Forms.Panel pnlPictureBase;
		private System.Windows.Forms.Panel pnlLinkBase;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.PictureBox pictSampleRpt;
		private System.Windows.Forms.LinkLabel linkReportDesc;
		private System.Windows.Forms.Label lblReportDesc;
		private System.Windows.Forms.Label lblLearnMore;
		private System.Windows.Forms.LinkLabel linkLearnMore;
		private System.Windows.Forms.Button btnOK;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The values are only stored here and take effect in the Load handler, so passing null
		/// keeps that control's default.
		/// </summary>
		public SampleReportDlg(string sReportDescText, string sReportDescLink, string sPictureResName)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_sReportDescText = sReportDescText;
			m_sReportDescLink = sReportDescLink;
			m_sPictureResName = sPictureResName;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SampleReportDlg));
			this.pnlTitleBase = new System.Windows.Forms.Panel();
			this.lblTitle = new System.Windows.Forms.Label();
			this.pnlPictureBase = new System.Windows.Forms.Panel();
			this.pictSampleRpt = new System.Windows.Forms.PictureBox();
			this.pnlLinkBase = new System.Windows.Forms.Panel();
			this.btnOK = new System.Windows.Forms.Button();
			this.linkLearnMore = new System.Windows.Forms.LinkLabel();
			this.lblLearnMore = new System.Windows.Forms.Label();
			this.lblReportDesc = new System.Windows.Forms.Label();
			this.linkReportDesc = new System.Windows.Forms.LinkLabel();
			this.pnlTitleBase.SuspendLayout();
			this.pnlPictureBase.SuspendLayout();
			this.pnlLinkBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTitleBase
			// 
			this.pnlTitleBase.BackColor = System.Drawing.SystemColors.Highlight;
			this.pnlTitleBase.Controls.Add(this.lblTitle);
			this.pnlTitleBase.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTitleBase.Location = new System.Drawing.Point(0, 0);
			this.pnlTitleBase.Name = "pnlTitleBase";
			this.pnlTitleBase.Size = new System.Drawing.Size(602, 40);
			this.pnlTitleBase.TabIndex = 0;
			// 
			// lblTitle
			// 
			this.lblTitle.BackColor = System.Drawing.SystemColors.Info;
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(602, 40);
			this.lblTitle.TabIndex = 0;
			this.lblTitle.Text = "This report is available in the BL-Monitor PRO edition. ";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// pnlPictureBase
			// 
			this.pnlPictureBase.AutoScroll = true;
			this.pnlPictureBase.BackColor = System.Drawing.SystemColors.Desktop;
			this.pnlPictureBase.Controls.Add(this.pictSampleRpt);
			this.pnlPictureBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPictureBase.Location = new System.Drawing.Point(0, 40);
			this.pnlPictureBase.Name = "pnlPictureBase";
			this.pnlPictureBase.Size = new System.Drawing.Size(602, 601);
			this.pnlPictureBase.TabIndex = 1;
			// 
			// pictSampleRpt
			// 
			this.pictSampleRpt.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictSampleRpt.Location = new System.Drawing.Point(0, 0);
			this.pictSampleRpt.Name = "pictSampleRpt";
			this.pictSampleRpt.Size = new System.Drawing.Size(602, 601);
			this.pictSampleRpt.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictSampleRpt.TabIndex = 0;
			this.pictSampleRpt.TabStop = false;
			// 
			// pnlLinkBase
			// 
			this.pnlLinkBase.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pnlLinkBase.Controls.Add(this.btnOK);
			this.pnlLinkBase.Controls.Add(this.linkLearnMore);
			this.pnlLinkBase.Controls.Add(this.lblLearnMore);
			this.pnlLinkBase.Controls.Add(this.lblReportDesc);
			this.pnlLinkBase.Controls.Add(this.linkReportDesc);
			this.pnlLinkBase.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlLinkBase.Location = new System.Drawing.Point(0, 529);
			this.pnlLinkBase.Name = "pnlLinkBase";
			this.pnlLinkBase.Size = new System.Drawing.Size(602, 112);
			this.pnlLinkBase.TabIndex = 2;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(504, 72);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(88, 23);
			this.btnOK.TabIndex = 4;
			this.btnOK.Text = "OK";
			// 
			// linkLearnMore
			// 
			this.linkLearnMore.Location = new System.Drawing.Point(64, 80);
			this.linkLearnMore.Name = "linkLearnMore";
			this.linkLearnMore.Size = new System.Drawing.Size(408, 16);
			this.linkLearnMore.TabIndex = 3;
			this.linkLearnMore.TabStop = true;
			this.linkLearnMore.Text = "http://www.vendor.example/blmpro/Info/BLMCompare.htm";
			this.linkLearnMore.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLearnMore_LinkClicked);
			// 
			// lblLearnMore
			// 
			this.lblLearnMore.Location = new System.Drawing.Point(16, 64);
			this.lblLearnMore.Name = "lblLearnMore";
			this.lblLearnMore.Size = new System.Drawing.Size(480, 16);
			this.lblLearnMore.TabIndex = 2;
			this.lblLearnMore.Text = "To learn more about BL-Monitor PRO and its enhanced features over the free edition" +
				", visit:";
			// 
			// lblReportDesc
			// 
			this.lblReportDesc.Location = new System.Drawing.Point(16, 16);
			this.lblReportDesc.Name = "lblReportDesc";
			this.lblReportDesc.Size = new System.Drawing.Size(472, 16);
			this.lblReportDesc.TabIndex = 1;
			this.lblReportDesc.Text = "To learn more about the Best Combination report, visit:";
			// 
			// linkReportDesc
			// 
			this.linkReportDesc.Location = new System.Drawing.Point(64, 32);
			this.linkReportDesc.Name = "linkReportDesc";
			this.linkReportDesc.Size = new System.Drawing.Size(400, 16);
			this.linkReportDesc.TabIndex = 0;
			this.linkReportDesc.TabStop = true;
			this.linkReportDesc.Text = "http://www.vendor.example/blmpro/Info/BLMBestCombo.htm";
			this.linkReportDesc.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkReportDesc_LinkClicked);
			// 
			// SampleReportDlg
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(602, 641);
			this.Controls.Add(this.pnlLinkBase);
			this.Controls.Add(this.pnlPictureBase);
			this.Controls.Add(this.pnlTitleBase);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(610, 675);
			this.Name = "SampleReportDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Sample Report";
			this.Load += new System.EventHandler(this.SampleReportDlg_Load);
			this.pnlTitleBase.ResumeLayout(false);
			this.pnlPictureBase.ResumeLayout(false);
			this.pnlLinkBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event Handlers
		/// <summary>
		/// For ReportDescText "Spam Hits", the label becomes: To learn more about the "Spam Hits"
		/// report, visit:. Title has no default to back up, so a null title leaves the banner text
		/// as it is.
		/// </summary>
		private void SampleReportDlg_Load(object sender, System.EventArgs e)
		{
			// set title if provided
			if (m_sTitle != null)
				lblTitle.Text = m_sTitle;

			// set report link description if provided
			if (m_sReportDescText == null)
				m_sReportDescText = lblReportDesc.Text;
			else
				lblReportDesc.Text = 
					string.Format("To learn more about the \"{0}\" report, visit:", m_sReportDescText);

			// set report link if provided
			if (m_sReportDescLink == null)
				m_sReportDescLink = linkReportDesc.Text;
			else
				linkReportDesc.Text = m_sReportDescLink;

			// set learn more description if provided
			if (m_sLearnMoreText == null)
				m_sLearnMoreText = lblLearnMore.Text;
			else
				lblLearnMore.Text = m_sLearnMoreText;

			// set learn more link if provided
			if (m_sLearnMoreLink == null)
				m_sLearnMoreLink = linkLearnMore.Text;
			else
				linkLearnMore.Text = m_sLearnMoreLink;

			// set sample report picture
			System.Reflection.Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
			// The name must be the full manifest resource name of an embedded image in this
			// assembly.
			Stream str = thisExe.GetManifestResourceStream(m_sPictureResName);
			Image img = new Bitmap(str);
			pictSampleRpt.Image = img;
		}


		private void linkReportDesc_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The address passed is either the caller's link or the default link text that Load
			// copied into the field.
			System.Diagnostics.Process.Start("IExplore.exe", m_sReportDescLink);	
		}

		private void linkLearnMore_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("IExplore.exe", m_sLearnMoreLink);	
		}
		#endregion
		#region Properties
		/// <summary>
		/// These setters only write fields that Load reads, so values set after the dialog has
		/// loaded are not shown.
		/// </summary>
		public string Title
		{
			set
			{
				m_sTitle = value;
			}
		}

		public string LearnMoreText
		{
			set
			{
				m_sLearnMoreText = value;
			}
		}

		public string LearnMoreLink
		{
			set
			{
				m_sLearnMoreLink = value;
			}
		}

		public string ReportDescText
		{
			set
			{
				m_sReportDescText = value;
			}
		}

		public string ReportDescLink
		{
			set
			{
				m_sReportDescLink = value;
			}
		}
		#endregion
	}
}
