/*
 * A modal dialog that collects the criteria for pulling a list of unique IPs from SQL Server: a
 * date range, a cap on how many IPs to return, and Subject and Rule Desc filter text. The
 * constructor loads a CriteriaData from the main form's stored criteria, and the Load handler
 * copies its count and text values plus the current connection string into the controls. The date
 * radio buttons fill the two pickers through DTHelper, and editing a picker switches the choice to
 * Custom. Only the OK button writes the control values back into m_Data; Cancel leaves it as
 * loaded.
 */
namespace DNSBLTracker
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Globalization;
	using System.Windows.Forms;
	using CMS.Utils;

	/// <summary>
	/// Summary description for LoadIPsFromSqlDlg.
	/// </summary>
	public class LoadIPsFromSqlDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// Source of the settings, the feature set, connection setup and settings persistence used
		/// throughout the dialog; it must be assigned before InitializeMembers runs.
		/// </summary>
		public frmMain m_MainForm = null;

		public CMS.Utils.DTHelper   m_DTHelper = null;
		/// <summary>
		/// Working criteria for this dialog, loaded through Set from the main form's criteria and
		/// overwritten field by field by SaveSelectedCriteria when OK is clicked.
		/// </summary>
		public CriteriaData         m_Data     = null;

		private System.Windows.Forms.Button    btnConnection;
		private System.Windows.Forms.TextBox   txtConnectionString;
		private System.Windows.Forms.Button    btnOK;
		private System.Windows.Forms.Button    btnCancel;
		private System.Windows.Forms.GroupBox  groupBox1;
		private System.Windows.Forms.RadioButton rbLast30Days;
		private System.Windows.Forms.RadioButton rbLast7Days;
		private System.Windows.Forms.RadioButton rbThisWeek;
		private System.Windows.Forms.RadioButton rbToday;
		private System.Windows.Forms.RadioButton rbCustom;
		private System.Windows.Forms.RadioButton rbLastMonth;
		private System.Windows.Forms.RadioButton rbLastWeek;
		private System.Windows.Forms.RadioButton rbYesterday;
		private System.Windows.Forms.RadioButton rbThisMonth;
		private System.Windows.Forms.Label     lblEndDate;
		private System.Windows.Forms.Label     lblStartDate;
		private System.Windows.Forms.DateTimePicker    dtEnd;
		private System.Windows.Forms.DateTimePicker    dtStart;
		private System.Windows.Forms.GroupBox   groupBox2;
		private System.Windows.Forms.NumericUpDown nudIPLimit;
		private System.Windows.Forms.GroupBox   groupBox3;
		private System.Windows.Forms.GroupBox   groupBox4;
		private System.Windows.Forms.TextBox    txtSubject;
		private System.Windows.Forms.TextBox    txtRuleDesc;
		private System.Windows.Forms.Label  label9;
		private System.Windows.Forms.Label  label8;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent runs first so the controls exist; m_MainForm is then stored before
		/// InitializeMembers, which reads m_MainForm.m_Settings.
		/// </summary>
		public LoadIPsFromSqlDlg(frmMain Parent)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_MainForm = Parent;
			InitializeMembers();
		}
		public void InitializeMembers()
		{
			m_DTHelper = new CMS.Utils.DTHelper();

			m_Data     = new CriteriaData();
			m_Data.Set(m_MainForm.m_Settings.m_Criteria);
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
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LoadIPsFromSqlDlg));
            this.btnConnection = new System.Windows.Forms.Button();
            this.txtConnectionString = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbLast30Days = new System.Windows.Forms.RadioButton();
            this.rbLast7Days = new System.Windows.Forms.RadioButton();
            this.rbThisWeek = new System.Windows.Forms.RadioButton();
            this.rbToday = new System.Windows.Forms.RadioButton();
            this.rbCustom = new System.Windows.Forms.RadioButton();
            this.rbLastMonth = new System.Windows.Forms.RadioButton();
            this.rbLastWeek = new System.Windows.Forms.RadioButton();
            this.rbYesterday = new System.Windows.Forms.RadioButton();
            this.rbThisMonth = new System.Windows.Forms.RadioButton();
            this.lblEndDate = new System.Windows.Forms.Label();
            this.lblStartDate = new System.Windows.Forms.Label();
            this.dtEnd = new System.Windows.Forms.DateTimePicker();
            this.dtStart = new System.Windows.Forms.DateTimePicker();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.nudIPLimit = new System.Windows.Forms.NumericUpDown();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.txtSubject = new System.Windows.Forms.TextBox();
            this.txtRuleDesc = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudIPLimit)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnConnection
            // 
            this.btnConnection.Location = new System.Drawing.Point(424, 24);
            this.btnConnection.Name = "btnConnection";
            this.btnConnection.Size = new System.Drawing.Size(96, 32);
            this.btnConnection.TabIndex = 0;
            this.btnConnection.Text = "Connection...";
            this.btnConnection.Click += new System.EventHandler(this.btnConnection_Click);
            // 
            // txtConnectionString
            // 
            this.txtConnectionString.Location = new System.Drawing.Point(24, 32);
            this.txtConnectionString.Name = "txtConnectionString";
            this.txtConnectionString.Size = new System.Drawing.Size(392, 20);
            this.txtConnectionString.TabIndex = 1;
            this.txtConnectionString.Text = "textBox1";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(360, 336);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 24);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(448, 336);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 24);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbLast30Days);
            this.groupBox1.Controls.Add(this.rbLast7Days);
            this.groupBox1.Controls.Add(this.rbThisWeek);
            this.groupBox1.Controls.Add(this.rbToday);
            this.groupBox1.Controls.Add(this.rbCustom);
            this.groupBox1.Controls.Add(this.rbLastMonth);
            this.groupBox1.Controls.Add(this.rbLastWeek);
            this.groupBox1.Controls.Add(this.rbYesterday);
            this.groupBox1.Controls.Add(this.rbThisMonth);
            this.groupBox1.Controls.Add(this.lblEndDate);
            this.groupBox1.Controls.Add(this.lblStartDate);
            this.groupBox1.Controls.Add(this.dtEnd);
            this.groupBox1.Controls.Add(this.dtStart);
            this.groupBox1.Location = new System.Drawing.Point(8, 72);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(520, 136);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Get Unique IPs for:";
            // 
            // rbLast30Days
            // 
            this.rbLast30Days.Location = new System.Drawing.Point(416, 88);
            this.rbLast30Days.Name = "rbLast30Days";
            this.rbLast30Days.Size = new System.Drawing.Size(90, 16);
            this.rbLast30Days.TabIndex = 24;
            this.rbLast30Days.Text = "Last 30 days";
            this.rbLast30Days.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbLast7Days
            // 
            this.rbLast7Days.Location = new System.Drawing.Point(416, 64);
            this.rbLast7Days.Name = "rbLast7Days";
            this.rbLast7Days.Size = new System.Drawing.Size(90, 16);
            this.rbLast7Days.TabIndex = 23;
            this.rbLast7Days.Text = "Last 7 days";
            this.rbLast7Days.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbThisWeek
            // 
            this.rbThisWeek.Location = new System.Drawing.Point(240, 64);
            this.rbThisWeek.Name = "rbThisWeek";
            this.rbThisWeek.Size = new System.Drawing.Size(80, 16);
            this.rbThisWeek.TabIndex = 19;
            this.rbThisWeek.Text = "This week";
            this.rbThisWeek.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbToday
            // 
            this.rbToday.Checked = true;
            this.rbToday.Location = new System.Drawing.Point(240, 40);
            this.rbToday.Name = "rbToday";
            this.rbToday.Size = new System.Drawing.Size(80, 16);
            this.rbToday.TabIndex = 17;
            this.rbToday.TabStop = true;
            this.rbToday.Text = "Today";
            this.rbToday.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbCustom
            // 
            this.rbCustom.Location = new System.Drawing.Point(240, 112);
            this.rbCustom.Name = "rbCustom";
            this.rbCustom.Size = new System.Drawing.Size(80, 16);
            this.rbCustom.TabIndex = 25;
            this.rbCustom.Text = "Custom";
            this.rbCustom.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbLastMonth
            // 
            this.rbLastMonth.Location = new System.Drawing.Point(328, 88);
            this.rbLastMonth.Name = "rbLastMonth";
            this.rbLastMonth.Size = new System.Drawing.Size(80, 16);
            this.rbLastMonth.TabIndex = 22;
            this.rbLastMonth.Text = "Last month";
            this.rbLastMonth.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbLastWeek
            // 
            this.rbLastWeek.Location = new System.Drawing.Point(328, 64);
            this.rbLastWeek.Name = "rbLastWeek";
            this.rbLastWeek.Size = new System.Drawing.Size(80, 16);
            this.rbLastWeek.TabIndex = 20;
            this.rbLastWeek.Text = "Last week";
            this.rbLastWeek.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbYesterday
            // 
            this.rbYesterday.Location = new System.Drawing.Point(328, 40);
            this.rbYesterday.Name = "rbYesterday";
            this.rbYesterday.Size = new System.Drawing.Size(80, 16);
            this.rbYesterday.TabIndex = 18;
            this.rbYesterday.Text = "Yesterday";
            this.rbYesterday.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // rbThisMonth
            // 
            this.rbThisMonth.Location = new System.Drawing.Point(240, 88);
            this.rbThisMonth.Name = "rbThisMonth";
            this.rbThisMonth.Size = new System.Drawing.Size(80, 16);
            this.rbThisMonth.TabIndex = 21;
            this.rbThisMonth.Text = "This month";
            this.rbThisMonth.Click += new System.EventHandler(this.DateRange_RB_Clicked);
            // 
            // lblEndDate
            // 
            this.lblEndDate.Location = new System.Drawing.Point(16, 88);
            this.lblEndDate.Name = "lblEndDate";
            this.lblEndDate.Size = new System.Drawing.Size(136, 16);
            this.lblEndDate.TabIndex = 15;
            this.lblEndDate.Text = "End";
            // 
            // lblStartDate
            // 
            this.lblStartDate.Location = new System.Drawing.Point(16, 24);
            this.lblStartDate.Name = "lblStartDate";
            this.lblStartDate.Size = new System.Drawing.Size(136, 16);
            this.lblStartDate.TabIndex = 13;
            this.lblStartDate.Text = "Start";
            // 
            // dtEnd
            // 
            this.dtEnd.Location = new System.Drawing.Point(16, 104);
            this.dtEnd.Name = "dtEnd";
            this.dtEnd.Size = new System.Drawing.Size(192, 20);
            this.dtEnd.TabIndex = 16;
            this.dtEnd.CloseUp += new System.EventHandler(this.DateRange_StartEnd_CloseUp);
            this.dtEnd.Validated += new System.EventHandler(this.DateRange_StartEnd_Validated);
            // 
            // dtStart
            // 
            this.dtStart.Location = new System.Drawing.Point(16, 40);
            this.dtStart.Name = "dtStart";
            this.dtStart.Size = new System.Drawing.Size(192, 20);
            this.dtStart.TabIndex = 14;
            this.dtStart.CloseUp += new System.EventHandler(this.DateRange_StartEnd_CloseUp);
            this.dtStart.Validated += new System.EventHandler(this.DateRange_StartEnd_Validated);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.nudIPLimit);
            this.groupBox2.Location = new System.Drawing.Point(392, 224);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(136, 96);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "IP Count Limit:";
            // 
            // nudIPLimit
            // 
            this.nudIPLimit.Location = new System.Drawing.Point(24, 32);
            this.nudIPLimit.Maximum = new decimal(new int[] {
            500,
            0,
            0,
            0});
            this.nudIPLimit.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudIPLimit.Name = "nudIPLimit";
            this.nudIPLimit.Size = new System.Drawing.Size(72, 20);
            this.nudIPLimit.TabIndex = 2;
            this.nudIPLimit.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.nudIPLimit.ValueChanged += new System.EventHandler(this.nudIPLimit_ValueChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Location = new System.Drawing.Point(8, 8);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(520, 56);
            this.groupBox3.TabIndex = 7;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "From SQL Server:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.txtSubject);
            this.groupBox4.Controls.Add(this.txtRuleDesc);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Location = new System.Drawing.Point(8, 224);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(368, 96);
            this.groupBox4.TabIndex = 15;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "With specific values found in the following fields:";
            // 
            // txtSubject
            // 
            this.txtSubject.Location = new System.Drawing.Point(80, 64);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(272, 20);
            this.txtSubject.TabIndex = 3;
            this.txtSubject.Text = "";
            this.txtSubject.TextChanged += new System.EventHandler(this.txtSubject_TextChanged);
            // 
            // txtRuleDesc
            // 
            this.txtRuleDesc.Location = new System.Drawing.Point(80, 32);
            this.txtRuleDesc.Name = "txtRuleDesc";
            this.txtRuleDesc.Size = new System.Drawing.Size(272, 20);
            this.txtRuleDesc.TabIndex = 2;
            this.txtRuleDesc.Text = "";
            this.txtRuleDesc.TextChanged += new System.EventHandler(this.txtRuleDesc_TextChanged);
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(8, 64);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(64, 16);
            this.label9.TabIndex = 1;
            this.label9.Text = "Subject:";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(8, 32);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(64, 16);
            this.label8.TabIndex = 0;
            this.label8.Text = "Rule Desc:";
            // 
            // LoadIPsFromSqlDlg
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(538, 368);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtConnectionString);
            this.Controls.Add(this.btnConnection);
            this.Controls.Add(this.groupBox3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "LoadIPsFromSqlDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Load IP list from TALDAREN Praetor";
            this.Load += new System.EventHandler(this.LoadIPsFromSqlDlg_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudIPLimit)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			UpdateSelectedCriteria();
			SaveSelectedCriteria();
		}

		private void btnConnection_Click(object sender, System.EventArgs e)
		{
			BLMSettings Settings = m_MainForm.m_Settings;

			// The SQL connection page is passed as both page arguments, and Settings goes by ref
			// into the settings dialog.
			SettingsDlg dlg = new SettingsDlg(m_MainForm, ref Settings, SettingsDlg.TPAGE_SQLCONNECTION, SettingsDlg.TPAGE_SQLCONNECTION);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Only on OK is the text box refreshed, the main form's connection rebuilt and the
				// settings written; on Cancel nothing here changes.
				txtConnectionString.Text = Settings.m_ConnSettings.m_sConnectionString;
				m_MainForm.InitializeConnection();

				m_MainForm.WriteSettings();
			}
		}

		private void LoadIPsFromSqlDlg_Load(object sender, System.EventArgs e)
		{
			txtConnectionString.Text = m_MainForm.m_Settings.m_ConnSettings.m_sConnectionString;

			//apply any feature set restrictions
			int Limit = m_MainForm.m_FSet.Limit(BLMFeature.FS_MAXMIP_IPS);
			// Maximum must be set before Value, because NumericUpDown throws when Value falls
			// outside Minimum..Maximum; a stored m_iTopCount above the feature limit is held to it.
			nudIPLimit.Maximum = Limit;

			// The stored count goes through the same feature-set check as the Maximum, so a saved
			// value above the limit cannot reach the control.
			nudIPLimit.Value = m_MainForm.m_FSet.EnforceLimit(BLMFeature.FS_MAXMIP_IPS, m_Data.m_iTopCount);
			txtSubject.Text  = m_Data.m_sSubject;
			txtRuleDesc.Text = m_Data.m_sRuleDesc;
		}

		private void DateRange_RB_Clicked(object sender, System.EventArgs e)
		{
			// Maps each button's Name to a range code, with Custom given 8 to match the case below
			// that keeps the dates. Every button wired to this handler needs an entry, because the
			// lookup is unboxed straight to int.
			Hashtable ht = new Hashtable(20, 0.5f);
			ht.Add("rbToday",      CriteriaData.TODAY);
			ht.Add("rbThisWeek",   CriteriaData.THISWEEK);
			ht.Add("rbThisMonth",  CriteriaData.THISMONTH);
			ht.Add("rbYesterday",  CriteriaData.YESTERDAY);
			ht.Add("rbLastWeek",   CriteriaData.LASTWEEK);
			ht.Add("rbLastMonth",  CriteriaData.LASTMONTH);
			ht.Add("rbLast7Days",  CriteriaData.LAST7DAYS);
			ht.Add("rbLast30Days", CriteriaData.LAST30DAYS);
			ht.Add("rbCustom",     8);

			// The current picker values go in by ref, so each DTHelper call overwrites both;
			// Custom passes them back unchanged.
			System.DateTime sdt = dtStart.Value;
			System.DateTime edt = dtEnd.Value;

			RadioButton rb = (RadioButton) sender;
			String rbname = rb.Name;

			switch ( (int) ht[rbname] )
			{
				case CriteriaData.TODAY: m_DTHelper.SetDates_Today(ref sdt, ref edt);     break;
				case CriteriaData.THISWEEK: m_DTHelper.SetDates_ThisWeek(ref sdt, ref edt);  break;
				case CriteriaData.THISMONTH: m_DTHelper.SetDates_ThisMonth(ref sdt, ref edt); break;
				case CriteriaData.YESTERDAY: m_DTHelper.SetDates_Yesterday(ref sdt, ref edt); break;
				case CriteriaData.LASTWEEK: m_DTHelper.SetDates_LastWeek(ref sdt, ref edt);  break;
				case CriteriaData.LASTMONTH: m_DTHelper.SetDates_LastMonth(ref sdt, ref edt); break;
				case CriteriaData.LAST7DAYS: m_DTHelper.SetDates_LastNDays(ref sdt, ref edt,  7); break;
				case CriteriaData.LAST30DAYS: m_DTHelper.SetDates_LastNDays(ref sdt, ref edt, 30); break;
				case 8: break; //do nothing; user has set his/her own date
			}

			// Setting Value in code does not raise CloseUp or Validated, so filling the pickers
			// here does not flip the choice to Custom.
			dtStart.Value = sdt;
			dtEnd.Value   = edt;

			UpdateSelectedCriteria();
		}

		/// <summary>
		/// CloseUp fires when the drop-down calendar closes, so picking a date from it counts as a
		/// custom range.
		/// </summary>
		private void DateRange_StartEnd_CloseUp(object sender, System.EventArgs e)
		{
			//if the user clicks a date in either control select the "Custom" radiobutton
			rbCustom.Checked = true;

			UpdateSelectedCriteria();
		}

		/// <summary>
		/// Validated fires as focus leaves a picker, which also covers dates typed into the field.
		/// </summary>
		private void DateRange_StartEnd_Validated(object sender, System.EventArgs e)
		{
			//if the user modifies one of the date controls select the "Custom" radiobutton
			rbCustom.Checked = true;
		}

		/// <summary>
		/// Produces "Date range:\t[start - end]" followed by the shortcut label in parentheses, or
		/// nothing for Custom, using the first culture-dependent short-date form of each picker
		/// value.
		/// </summary>
		private string GetCriteriaText_DateRange()
		{
			System.DateTime sdt = dtStart.Value;
			System.DateTime edt = dtEnd.Value;

			string [] sdate = sdt.GetDateTimeFormats('d'); //short date - US is "MM/dd/yyyy"
			string [] edate = edt.GetDateTimeFormats('d'); //short date - US is "MM/dd/yyyy"

			String shortcutid = "";
			if (rbToday.Checked)
				shortcutid = "(Today)";
			else if (rbThisWeek.Checked)
				shortcutid = "(This week)";
			else if (rbThisMonth.Checked)
				shortcutid = "(This month)";
			else if (rbYesterday.Checked)
				shortcutid = "(Yesterday)";
			else if (rbLastWeek.Checked)
				shortcutid = "(Last week)";
			else if (rbLastMonth.Checked)
				shortcutid = "(Last month)";
			else if (rbLast7Days.Checked)
				shortcutid = "(Last 7 days)";
			else if (rbLast30Days.Checked)
				shortcutid = "(Last 30 days)";
			else if (rbCustom.Checked)
				shortcutid = "";

			string line = String.Format("Date range:\t[{0} - {1}]    {2}", sdate[0], edate[0], shortcutid);
			return line;
		}

		/// <summary>
		/// Runs after each radio click, after a calendar close and when OK is clicked.
		/// </summary>
		private void UpdateSelectedCriteria()
		{
			GetCriteriaText_DateRange();
		}

		private void SaveSelectedCriteria_DateRange()
		{
			// Both stamps use InvariantCulture, so the '/' and ':' separators stay fixed whatever
			// the user's locale. The time digits in the patterns are literal text, so the start is
			// pinned to midnight of the chosen day.
			System.DateTime sdt = dtStart.Value;
			System.DateTime edt = dtEnd.Value;

			//dates, full
			m_Data.m_sStartDateTime = sdt.ToString("MM/dd/yyyy 00:00:00", CultureInfo.InvariantCulture);
			m_Data.m_sEndDateTime   = edt.ToString("MM/dd/yyyy 23:59:59", CultureInfo.InvariantCulture); //rule logs are a datetime field in MSSQL; 
																		   //by keeping it to the upper end of the day, we 
																		   //get to ensure we get up to 23:59:59 on the
																		   //given end date

			//date RB 'ids'
			String shortcutid = "";
			// Stores the range as a token named after the button; Custom stores an empty string,
			// and the literal dates above carry the range.
			if (rbToday.Checked)
				shortcutid = "TODAY";
			else if (rbThisWeek.Checked)
				shortcutid = "THISWEEK";
			else if (rbThisMonth.Checked)
				shortcutid = "THISMONTH";
			else if (rbYesterday.Checked)
				shortcutid = "YESTERDAY";
			else if (rbLastWeek.Checked)
				shortcutid = "LASTWEEK";
			else if (rbLastMonth.Checked)
				shortcutid = "LASTMONTH";
			else if (rbLast7Days.Checked)
				shortcutid = "LAST7DAYS";
			else if (rbLast30Days.Checked)
				shortcutid = "LAST30DAYS";
			else if (rbCustom.Checked)
				shortcutid = "";

			m_Data.m_sDateRangeShortcut = shortcutid;
		}

		private void SaveSelectedCriteria_IPLimit()
		{
			try
			{
				// The control already keeps the value between 1 and the Maximum set in Load; the
				// converted value then passes through the same feature-set check before it is
				// stored.
				int iVal = Convert.ToInt32(nudIPLimit.Value);

				int FSetCorrVal = m_MainForm.m_FSet.EnforceLimit(BLMFeature.FS_MAXMIP_IPS, iVal);

				m_Data.m_iTopCount = FSetCorrVal;
			}
			catch
			{
				// Any exception falls back to 100, the control's designer default.
				m_Data.m_iTopCount = 100;
			}
		}

		private void SaveSelectedCriteria_General()
		{
			m_Data.m_sSubject  = txtSubject.Text;
			m_Data.m_sRuleDesc = txtRuleDesc.Text;
		}

		/// <summary>
		/// Each step writes separate m_Data fields from separate controls, so the three can run in
		/// any order.
		/// </summary>
		private void SaveSelectedCriteria()
		{
			SaveSelectedCriteria_DateRange();
			SaveSelectedCriteria_IPLimit();
			SaveSelectedCriteria_General();
		}

		/// <summary>
		/// Typed text takes effect only when OK calls SaveSelectedCriteria_General.
		/// </summary>
		private void txtRuleDesc_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void txtSubject_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void nudIPLimit_ValueChanged(object sender, System.EventArgs e)
		{
		}
	}
}
