  /*
   * Implements a modal settings dialog with five tab pages: general and registration, My IPs, My
   * Mail Servers, SQL connection and SQL criteria. Each page edits a BLMSettings object that the
   * main form passes in. A bit mask of TPAGE_ flags, narrowed by the licence FeatureSet, decides
   * which pages appear. Each page has a Ctor step run from the constructor, a Load step run on the
   * form's Load event, change handlers that set m_bChanged, and an OK step that writes its
   * controls back into the settings. Mail servers and connection values are edited in working
   * objects held in fields and written back only on OK. A successful registration reruns the
   * page-building sequence inside the open dialog.
   */
  using System;
  using System.Drawing;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.IO;
  using System.Globalization;
  using CMS.Utils;
  using System.Data.SqlClient;
  using System.Net;

namespace DNSBLTracker {
  /// <summary>
  /// Each tab page has a single-bit TPAGE_ flag, so any set of pages fits in one int and is tested
  /// with '&amp;' against zero. TPAGE_ALL (0xff) also sets three bits that no page uses.
  /// </summary>
  public class SettingsDlg : Form {
    // Tab page flags
    public const int TPAGE_GENERAL = 0x0001;
    public const int TPAGE_MYIPS = 0x0002;
    public const int TPAGE_MYMAILSERVERS = 0x0004;
    public const int TPAGE_SQLCONNECTION = 0x0008;
    public const int TPAGE_SQLCRITERIA = 0x0010;
    public const int TPAGE_ALL = 0x00ff;
    
    // Member variables
    public frmMain m_MainForm = null;
    /// <summary>
    /// This is the caller's settings object. Each page's OK step writes its values into this same
    /// object, which is how the dialog's results reach the caller.
    /// </summary>
    public BLMSettings m_Settings = null;
    /// <summary>
    /// The page mask the caller asked for. It is kept so EnforceFeatureSet can rebuild
    /// m_iAvailableTabPages from it after the licence changes during registration.
    /// </summary>
    public int m_iAvailableTabPagesOrig = TPAGE_ALL;
    public int m_iAvailableTabPages = TPAGE_ALL;
    /// <summary>
    /// The flag of the page to show first. SelectSpecifiedTabPage uses it only if that page is
    /// still in the available mask.
    /// </summary>
    public int m_iSelectedTabPage = TPAGE_GENERAL;
    /// <summary>
    /// Built from the settings. Its IsFree, Has and Limit results decide which pages and controls
    /// show and set the numeric ranges of the spin boxes and the mail-server count.
    /// </summary>
    public FeatureSet m_FSet;
	/// <summary>
	/// Set by the change handlers on every page. btnOK_Click writes nothing back unless it is true.
	/// </summary>
	public bool m_bChanged = false;
    /// <summary>
    /// Shared by the mail-server and SQL-connection Load steps. While it is true,
    /// pgMyMailServers_Changed and ControlToMemberVars ignore the change events raised by controls
    /// being filled from the settings.
    /// </summary>
    public bool m_bLoading = false;
    public bool m_bOrigHideWdwValue = false;
    public bool m_bHideWdwDiffFromOrig = false;
    public bool m_bBecameRegistered = false;
    /// <summary>
    /// A separate collection built from the settings' collection. Add, edit and delete act on it
    /// and on the list view together, and the settings get a new collection built from it only on
    /// OK.
    /// </summary>
    private MailServerCollection m_tmpMailSvrColl;
    public bool m_bChanged_MyMailSvrColl = false;
    public bool m_bMMSNeedToReloadMasterList = false;
    /// <summary>
    /// Holds the connection values between the controls and the settings. ControlToMemberVars and
    /// MemberVarsToControl move values between it and the controls; SetConnectionValues and
    /// GetConnectionValues move them between it and the settings.
    /// </summary>
    private ConnectionSettings m_tmpConnSettings;
    private bool m_bSQLConnectionRefused = false; // the page's last Validating cancelled
    private DTHelper m_DTHelper = null;
    /// <summary>
    /// After pgSQLCriteria_Load this refers to the settings' own CriteriaData object. The Save
    /// steps fill it in, and the OK step assigns it back.
    /// </summary>
    private CriteriaData m_tmpCriteria = null;
    private System.Windows.Forms.TabControl tabctrlMain;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.TabPage pgSQLConnection;
    private System.Windows.Forms.TabPage pgSQLCriteria;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton rbLast30Days;
    private System.Windows.Forms.RadioButton rbLast7Days;
    private System.Windows.Forms.RadioButton rbThisWeek;
    private System.Windows.Forms.RadioButton rbToday;
    private System.Windows.Forms.RadioButton rbCustom;
    private System.Windows.Forms.RadioButton rbLastMonth;
    private System.Windows.Forms.RadioButton rbLastWeek;
    private System.Windows.Forms.RadioButton rbYesterday;
    private System.Windows.Forms.RadioButton rbThisMonth;
    private System.Windows.Forms.Label lblEndDate;
    private System.Windows.Forms.Label lblStartDate;
    private System.Windows.Forms.DateTimePicker dtEnd;
    private System.Windows.Forms.DateTimePicker dtStart;
    private System.Windows.Forms.Button btnTestConnection;
    private System.Windows.Forms.TextBox txtPassword;
    private System.Windows.Forms.TextBox txtUsername;
    private System.Windows.Forms.TextBox txtServerName;
    private System.Windows.Forms.TextBox txtConnectionString;
    private System.Windows.Forms.Label lblPassword;
    private System.Windows.Forms.Label lblUsername;
    private System.Windows.Forms.RadioButton rbSQLServerAuth;
    private System.Windows.Forms.RadioButton rbWindowsAuth;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.GroupBox grpAuthType;
    private System.Windows.Forms.TextBox txtEmailAddr;
    private System.Windows.Forms.TabPage pgMyMailServers;
    private System.Windows.Forms.ColumnHeader colMailServer;
    private System.Windows.Forms.ColumnHeader colIP;
    private System.Windows.Forms.ColumnHeader colDesc;
    private System.Windows.Forms.ListView lvwMailServers;
    private System.Windows.Forms.GroupBox grpDNSBLServers;
    private System.Windows.Forms.Label label4;
    private System.Windows.Forms.Button btnAddMailServer;
    private System.Windows.Forms.Button btnDelMailServer;
    private System.Windows.Forms.RadioButton rbUseCMSMasterList;
    private System.Windows.Forms.RadioButton rbUseMyMasterList;
    private System.Windows.Forms.TextBox txtMyMasterListPath;
    private System.Windows.Forms.NumericUpDown nudMMSRequeryPeriod;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.Label label8;
    private System.Windows.Forms.Label label9;
    private System.Windows.Forms.TextBox txtRuleDesc;
    private System.Windows.Forms.TextBox txtSubject;
    private System.Windows.Forms.GroupBox grpMyMailSvrRequeryPeriod;
    private System.Windows.Forms.GroupBox grpAutoSendMyMailSvrReport;
    private System.Windows.Forms.CheckBox chkMMSSendOnlyWhenBlacklisted;
    private System.Windows.Forms.CheckBox chkMMSAutoSendReport;
    private System.Windows.Forms.NumericUpDown nudIPLimit;
    private System.Windows.Forms.TabPage pgMyIPs;
    private System.Windows.Forms.CheckBox chkMIPAutoEmailToCMS;
    private System.Windows.Forms.Label lblAutoEmailCMSComment;
    private System.Windows.Forms.TabPage pgGeneral;
    private System.Windows.Forms.Label label5;
    private System.Windows.Forms.Label lblLicenseType;
    private System.Windows.Forms.Button btnRegister;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.Label label6;
    private System.Windows.Forms.Label label7;
    private System.Windows.Forms.TextBox txtAC;
    private System.Windows.Forms.TextBox txtRegEmail;
    private System.Windows.Forms.CheckBox chkHideSponsorWdw;
    private System.Windows.Forms.CheckBox chkMIPAutoEmail;
    private System.Windows.Forms.GroupBox grpMIPAutoEmail;
    private System.Windows.Forms.Label lblEmailAddr;
    private System.Windows.Forms.Button btnSelectFile;
    private System.Windows.Forms.Button btnSeeProFeatures;
    private System.Windows.Forms.PictureBox pictProLogo;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// The order matters. EnforceFeatureSet must narrow the mask before ShowSpecifiedTabPages
    /// removes pages by it. The per-page Ctor steps then prepare their working objects, which the
    /// Load steps, run later from SettingsDlg_Load, rely on.
    /// </summary>
    public SettingsDlg(frmMain Parent, ref BLMSettings Settings, int iAvailableTabPages, int iSelectedTabPage) {
      // Required designer code
      InitializeComponent();

      // Save member variables
      m_MainForm = Parent;
      m_Settings = Settings;
      m_FSet = new FeatureSet(Settings);
      m_bLoading = false;
      m_iAvailableTabPagesOrig = iAvailableTabPages;
      m_iAvailableTabPages = iAvailableTabPages;
      m_iSelectedTabPage = iSelectedTabPage;

      // Enforce Feature Restrictions
      EnforceFeatureSet();

      // Show specified tab pages only...       
      ShowSpecifiedTabPages();

      // Call EVENT HANDLERS
      Execute_Ctor();
    }

    /// <summary>
    /// Runs each page's one-time setup in a fixed page order. Hidden pages are set up too, so their
    /// fields are never null.
    /// </summary>
    public void Execute_Ctor() {
      pgGeneral_Ctor();
      pgMyIPs_Ctor();
      pgMyMailServers_Ctor();
      pgSQLConnection_Ctor();
      pgSQLCriteria_Ctor();
    }

    /// <summary>
    /// Fills every page's controls from the settings, hidden pages included. It runs on first show
    /// and again after registration succeeds.
    /// </summary>
    public void Execute_Load(Object sender, EventArgs e) {
      pgGeneral_Load(sender, e);
      pgMyIPs_Load(sender, e);
      pgMyMailServers_Load(sender, e);
      pgSQLConnection_Load(sender, e);
      pgSQLCriteria_Load(sender, e);
    }

    /// <summary>
    /// Puts back all five pages in their designer order so ShowSpecifiedTabPages can remove them
    /// again from a fresh mask. The mail-server list is cleared because pgMyMailServers_Load
    /// re-adds every row from m_tmpMailSvrColl, and without the clear each row would appear twice.
    /// </summary>
    public void ResetTabPages() {
      tabctrlMain.TabPages.Clear();
      tabctrlMain.TabPages.Add(pgGeneral);
      tabctrlMain.TabPages.Add(pgMyIPs);
      tabctrlMain.TabPages.Add(pgMyMailServers);
      this.lvwMailServers.Items.Clear();
      tabctrlMain.TabPages.Add(pgSQLConnection);
      tabctrlMain.TabPages.Add(pgSQLCriteria);
    }

    /// <summary>
    /// Recomputes m_iAvailableTabPages from the caller's original mask each time it runs. Without
    /// FS_AE_MIPREPORTS the My IPs bit is removed; for example, 0xff becomes 0xfd. Without
    /// FS_AE_MMSBLACKLISTED the auto-send report controls on the My Mail Servers page are hidden,
    /// but the page itself stays.
    /// </summary>
    public void EnforceFeatureSet()
    {
      bool isBeyondMIPFeatureSet = false;
      // Starting from the original mask lets a second call, made after the licence changes, bring
      // back a page that an earlier call removed.
      m_iAvailableTabPages = m_iAvailableTabPagesOrig;
      // Evaluate all feature flags and modify Member Variables accordingly...

      // A. Taking care of the FS_AE_MIPREPORTS flag
      if ((m_iAvailableTabPages&TPAGE_MYIPS) > 0) {
        isBeyondMIPFeatureSet = m_FSet.Has(BLMFeature.FS_AE_MIPREPORTS);      
        if (!isBeyondMIPFeatureSet) {
          m_iAvailableTabPages &= ~TPAGE_MYIPS;
        }
      }

      // B. Taking care of the FS_AE_MMSBLACKLISTED flag
      if ((m_iAvailableTabPages&TPAGE_MYMAILSERVERS) > 0) {
        // The same local variable holds the answer for the mail-server feature here. It sets the
        // visibility of the auto-send group and both of its checkboxes.
        isBeyondMIPFeatureSet = m_FSet.Has(BLMFeature.FS_AE_MMSBLACKLISTED);
        grpAutoSendMyMailSvrReport.Visible = isBeyondMIPFeatureSet;
        chkMMSAutoSendReport.Visible = isBeyondMIPFeatureSet;
        chkMMSSendOnlyWhenBlacklisted.Visible = isBeyondMIPFeatureSet;
      }

    }

    /// <summary>
    /// Only removes pages, so it relies on the pages being present beforehand: either from the
    /// designer or from ResetTabPages.
    /// </summary>
    public void ShowSpecifiedTabPages() {
      if ((m_iAvailableTabPages&TPAGE_GENERAL) == 0 ) {
        this.tabctrlMain.TabPages.Remove(pgGeneral);
      }
      if ((m_iAvailableTabPages&TPAGE_MYIPS) == 0 ) {
        this.tabctrlMain.TabPages.Remove(pgMyIPs);
      } 
      if ((m_iAvailableTabPages&TPAGE_MYMAILSERVERS) == 0 ) {
        this.tabctrlMain.TabPages.Remove(pgMyMailServers);
      }
      if ((m_iAvailableTabPages&TPAGE_SQLCONNECTION) == 0 ) {
        this.tabctrlMain.TabPages.Remove(pgSQLConnection);
      }
      if ((m_iAvailableTabPages&TPAGE_SQLCRITERIA) == 0 ) {
        this.tabctrlMain.TabPages.Remove(pgSQLCriteria);
      }
    }

    /// <summary>
    /// Tests the bits from lowest to highest and returns the page for the first one set. For
    /// example, 0x0006 gives pgMyIPs. A value with none of the five page bits gives null.
    /// </summary>
    public TabPage TPageFlagToTabPage(int iTabPageFlag) {
      if ((iTabPageFlag & TPAGE_GENERAL) > 0 ) {
        return pgGeneral;
      }
      if ((iTabPageFlag & TPAGE_MYIPS) > 0 ) {
        return pgMyIPs;
      } 
      if ((iTabPageFlag & TPAGE_MYMAILSERVERS) > 0 ) {
        return pgMyMailServers;
      }
      if ((iTabPageFlag & TPAGE_SQLCONNECTION) > 0 ) {
        return pgSQLConnection;
      }
      if ((iTabPageFlag & TPAGE_SQLCRITERIA) > 0 ) {
        return pgSQLCriteria;
      }
      return null;
    }

    public void SelectSpecifiedTabPage() {
       // The requested page is used only if its bit is still available. Otherwise the first
       // remaining tab is selected; for example, asking for TPAGE_MYIPS when the licence removed
       // it falls back to the first tab.
       if ((m_iSelectedTabPage & m_iAvailableTabPages) > 0) 
         tabctrlMain.SelectedTab = TPageFlagToTabPage(m_iSelectedTabPage);
       else
         tabctrlMain.SelectedTab = tabctrlMain.TabPages[0];
       
       tabctrlMain.SelectedTab.Select();
    }

    // Clean up any resources being used.
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SettingsDlg));
      this.tabctrlMain = new System.Windows.Forms.TabControl();
      this.pgGeneral = new System.Windows.Forms.TabPage();
      this.chkHideSponsorWdw = new System.Windows.Forms.CheckBox();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.pictProLogo = new System.Windows.Forms.PictureBox();
      this.btnSeeProFeatures = new System.Windows.Forms.Button();
      this.label6 = new System.Windows.Forms.Label();
      this.label7 = new System.Windows.Forms.Label();
      this.txtAC = new System.Windows.Forms.TextBox();
      this.txtRegEmail = new System.Windows.Forms.TextBox();
      this.lblLicenseType = new System.Windows.Forms.Label();
      this.label5 = new System.Windows.Forms.Label();
      this.btnRegister = new System.Windows.Forms.Button();
      this.lblEmailAddr = new System.Windows.Forms.Label();
      this.txtEmailAddr = new System.Windows.Forms.TextBox();
      this.pgMyIPs = new System.Windows.Forms.TabPage();
      this.grpMIPAutoEmail = new System.Windows.Forms.GroupBox();
      this.chkMIPAutoEmail = new System.Windows.Forms.CheckBox();
      this.chkMIPAutoEmailToCMS = new System.Windows.Forms.CheckBox();
      this.lblAutoEmailCMSComment = new System.Windows.Forms.Label();
      this.pgMyMailServers = new System.Windows.Forms.TabPage();
      this.grpAutoSendMyMailSvrReport = new System.Windows.Forms.GroupBox();
      this.chkMMSSendOnlyWhenBlacklisted = new System.Windows.Forms.CheckBox();
      this.chkMMSAutoSendReport = new System.Windows.Forms.CheckBox();
      this.grpMyMailSvrRequeryPeriod = new System.Windows.Forms.GroupBox();
      this.nudMMSRequeryPeriod = new System.Windows.Forms.NumericUpDown();
      this.btnDelMailServer = new System.Windows.Forms.Button();
      this.btnAddMailServer = new System.Windows.Forms.Button();
      this.grpDNSBLServers = new System.Windows.Forms.GroupBox();
      this.btnSelectFile = new System.Windows.Forms.Button();
      this.rbUseMyMasterList = new System.Windows.Forms.RadioButton();
      this.rbUseCMSMasterList = new System.Windows.Forms.RadioButton();
      this.label4 = new System.Windows.Forms.Label();
      this.txtMyMasterListPath = new System.Windows.Forms.TextBox();
      this.lvwMailServers = new System.Windows.Forms.ListView();
      this.colMailServer = new System.Windows.Forms.ColumnHeader();
      this.colIP = new System.Windows.Forms.ColumnHeader();
      this.colDesc = new System.Windows.Forms.ColumnHeader();
      this.pgSQLConnection = new System.Windows.Forms.TabPage();
      this.btnTestConnection = new System.Windows.Forms.Button();
      this.txtServerName = new System.Windows.Forms.TextBox();
      this.txtConnectionString = new System.Windows.Forms.TextBox();
      this.rbSQLServerAuth = new System.Windows.Forms.RadioButton();
      this.rbWindowsAuth = new System.Windows.Forms.RadioButton();
      this.label3 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.grpAuthType = new System.Windows.Forms.GroupBox();
      this.lblUsername = new System.Windows.Forms.Label();
      this.lblPassword = new System.Windows.Forms.Label();
      this.txtUsername = new System.Windows.Forms.TextBox();
      this.txtPassword = new System.Windows.Forms.TextBox();
      this.pgSQLCriteria = new System.Windows.Forms.TabPage();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.txtSubject = new System.Windows.Forms.TextBox();
      this.txtRuleDesc = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this.label8 = new System.Windows.Forms.Label();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.nudIPLimit = new System.Windows.Forms.NumericUpDown();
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
      this.btnOK = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.tabctrlMain.SuspendLayout();
      this.pgGeneral.SuspendLayout();
      this.groupBox4.SuspendLayout();
      this.pgMyIPs.SuspendLayout();
      this.grpMIPAutoEmail.SuspendLayout();
      this.pgMyMailServers.SuspendLayout();
      this.grpAutoSendMyMailSvrReport.SuspendLayout();
      this.grpMyMailSvrRequeryPeriod.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudMMSRequeryPeriod)).BeginInit();
      this.grpDNSBLServers.SuspendLayout();
      this.pgSQLConnection.SuspendLayout();
      this.grpAuthType.SuspendLayout();
      this.pgSQLCriteria.SuspendLayout();
      this.groupBox3.SuspendLayout();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.nudIPLimit)).BeginInit();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabctrlMain
      // 
      this.tabctrlMain.Controls.Add(this.pgGeneral);
      this.tabctrlMain.Controls.Add(this.pgMyIPs);
      this.tabctrlMain.Controls.Add(this.pgMyMailServers);
      this.tabctrlMain.Controls.Add(this.pgSQLConnection);
      this.tabctrlMain.Controls.Add(this.pgSQLCriteria);
      this.tabctrlMain.Dock = System.Windows.Forms.DockStyle.Top;
      this.tabctrlMain.Location = new System.Drawing.Point(0, 0);
      this.tabctrlMain.Name = "tabctrlMain";
      this.tabctrlMain.Padding = new System.Drawing.Point(16, 3);
      this.tabctrlMain.SelectedIndex = 0;
      this.tabctrlMain.Size = new System.Drawing.Size(552, 328);
      this.tabctrlMain.TabIndex = 0;
      this.tabctrlMain.SelectedIndexChanged += new System.EventHandler(this.tabctrlMain_SelectedIndexChanged);
      // 
      // pgGeneral
      // 
      this.pgGeneral.Controls.Add(this.chkHideSponsorWdw);
      this.pgGeneral.Controls.Add(this.groupBox4);
      this.pgGeneral.Controls.Add(this.lblEmailAddr);
      this.pgGeneral.Controls.Add(this.txtEmailAddr);
      this.pgGeneral.Location = new System.Drawing.Point(4, 22);
      this.pgGeneral.Name = "pgGeneral";
      this.pgGeneral.Size = new System.Drawing.Size(544, 302);
      this.pgGeneral.TabIndex = 1;
      this.pgGeneral.Text = "General";
      // 
      // chkHideSponsorWdw
      // 
      this.chkHideSponsorWdw.Location = new System.Drawing.Point(24, 256);
      this.chkHideSponsorWdw.Name = "chkHideSponsorWdw";
      this.chkHideSponsorWdw.Size = new System.Drawing.Size(168, 24);
      this.chkHideSponsorWdw.TabIndex = 6;
      this.chkHideSponsorWdw.Text = "Hide sponsor window";
      this.chkHideSponsorWdw.CheckedChanged += new System.EventHandler(this.chkHideSponsorWdw_CheckedChanged);
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.pictProLogo);
      this.groupBox4.Controls.Add(this.btnSeeProFeatures);
      this.groupBox4.Controls.Add(this.label6);
      this.groupBox4.Controls.Add(this.label7);
      this.groupBox4.Controls.Add(this.txtAC);
      this.groupBox4.Controls.Add(this.txtRegEmail);
      this.groupBox4.Controls.Add(this.lblLicenseType);
      this.groupBox4.Controls.Add(this.label5);
      this.groupBox4.Controls.Add(this.btnRegister);
      this.groupBox4.Location = new System.Drawing.Point(16, 16);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Size = new System.Drawing.Size(512, 168);
      this.groupBox4.TabIndex = 5;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Registration";
      // 
      // pictProLogo
      // 
      this.pictProLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictProLogo.Image")));
      this.pictProLogo.Location = new System.Drawing.Point(391, 24);
      this.pictProLogo.Name = "pictProLogo";
      this.pictProLogo.Size = new System.Drawing.Size(100, 100);
      this.pictProLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
      this.pictProLogo.TabIndex = 10;
      this.pictProLogo.TabStop = false;
      this.pictProLogo.Visible = false;
      // 
      // btnSeeProFeatures
      // 
      this.btnSeeProFeatures.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
      this.btnSeeProFeatures.ForeColor = System.Drawing.SystemColors.Highlight;
      this.btnSeeProFeatures.Location = new System.Drawing.Point(127, 19);
      this.btnSeeProFeatures.Name = "btnSeeProFeatures";
      this.btnSeeProFeatures.Size = new System.Drawing.Size(218, 23);
      this.btnSeeProFeatures.TabIndex = 9;
      this.btnSeeProFeatures.Text = "View PRO edition\'s enhanced features...";
      this.btnSeeProFeatures.Click += new System.EventHandler(this.btnSeeProFeatures_Click);
      // 
      // label6
      // 
      this.label6.Location = new System.Drawing.Point(24, 112);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(312, 16);
      this.label6.TabIndex = 8;
      this.label6.Text = "Enter the Activation Code received (including dashes):";
      // 
      // label7
      // 
      this.label7.Location = new System.Drawing.Point(24, 54);
      this.label7.Name = "label7";
      this.label7.Size = new System.Drawing.Size(320, 16);
      this.label7.TabIndex = 7;
      this.label7.Text = "Registered email address used to purchase BL-Monitor PRO:";
      // 
      // txtAC
      // 
      this.txtAC.Location = new System.Drawing.Point(24, 133);
      this.txtAC.Name = "txtAC";
      this.txtAC.Size = new System.Drawing.Size(320, 20);
      this.txtAC.TabIndex = 6;
      this.txtAC.Text = "";
      this.txtAC.TextChanged += new System.EventHandler(this.txtAC_TextChanged);
      // 
      // txtRegEmail
      // 
      this.txtRegEmail.Location = new System.Drawing.Point(24, 75);
      this.txtRegEmail.Name = "txtRegEmail";
      this.txtRegEmail.Size = new System.Drawing.Size(320, 20);
      this.txtRegEmail.TabIndex = 5;
      this.txtRegEmail.Text = "";
      this.txtRegEmail.TextChanged += new System.EventHandler(this.txtRegEmail_TextChanged);
      // 
      // lblLicenseType
      // 
      this.lblLicenseType.Location = new System.Drawing.Point(77, 24);
      this.lblLicenseType.Name = "lblLicenseType";
      this.lblLicenseType.Size = new System.Drawing.Size(43, 16);
      this.lblLicenseType.TabIndex = 3;
      this.lblLicenseType.Text = "FREE";
      // 
      // label5
      // 
      this.label5.Location = new System.Drawing.Point(24, 24);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(48, 16);
      this.label5.TabIndex = 2;
      this.label5.Text = "License:";
      // 
      // btnRegister
      // 
      this.btnRegister.Location = new System.Drawing.Point(360, 132);
      this.btnRegister.Name = "btnRegister";
      this.btnRegister.Size = new System.Drawing.Size(104, 23);
      this.btnRegister.TabIndex = 4;
      this.btnRegister.Text = "Register...";
      this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
      // 
      // lblEmailAddr
      // 
      this.lblEmailAddr.Location = new System.Drawing.Point(24, 216);
      this.lblEmailAddr.Name = "lblEmailAddr";
      this.lblEmailAddr.Size = new System.Drawing.Size(208, 16);
      this.lblEmailAddr.TabIndex = 1;
      this.lblEmailAddr.Text = "E-mail address used in sending reports:";
      this.lblEmailAddr.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtEmailAddr
      // 
      this.txtEmailAddr.Location = new System.Drawing.Point(232, 216);
      this.txtEmailAddr.Name = "txtEmailAddr";
      this.txtEmailAddr.Size = new System.Drawing.Size(240, 20);
      this.txtEmailAddr.TabIndex = 0;
      this.txtEmailAddr.Text = "";
      this.txtEmailAddr.TextChanged += new System.EventHandler(this.txtEmailAddr_TextChanged);
      // 
      // pgMyIPs
      // 
      this.pgMyIPs.Controls.Add(this.grpMIPAutoEmail);
      this.pgMyIPs.Location = new System.Drawing.Point(4, 22);
      this.pgMyIPs.Name = "pgMyIPs";
      this.pgMyIPs.Size = new System.Drawing.Size(544, 302);
      this.pgMyIPs.TabIndex = 5;
      this.pgMyIPs.Text = "My IPs";
      // 
      // grpMIPAutoEmail
      // 
      this.grpMIPAutoEmail.Controls.Add(this.chkMIPAutoEmail);
      this.grpMIPAutoEmail.Controls.Add(this.chkMIPAutoEmailToCMS);
      this.grpMIPAutoEmail.Controls.Add(this.lblAutoEmailCMSComment);
      this.grpMIPAutoEmail.Location = new System.Drawing.Point(24, 32);
      this.grpMIPAutoEmail.Name = "grpMIPAutoEmail";
      this.grpMIPAutoEmail.Size = new System.Drawing.Size(472, 112);
      this.grpMIPAutoEmail.TabIndex = 6;
      this.grpMIPAutoEmail.TabStop = false;
      // 
      // chkMIPAutoEmail
      // 
      this.chkMIPAutoEmail.Location = new System.Drawing.Point(16, -9);
      this.chkMIPAutoEmail.Name = "chkMIPAutoEmail";
      this.chkMIPAutoEmail.Size = new System.Drawing.Size(272, 32);
      this.chkMIPAutoEmail.TabIndex = 0;
      this.chkMIPAutoEmail.Text = "Auto e-mail reports to designated e-mail address";
      this.chkMIPAutoEmail.CheckedChanged += new System.EventHandler(this.chkMIPAutoEmail_CheckedChanged);
      // 
      // chkMIPAutoEmailToCMS
      // 
      this.chkMIPAutoEmailToCMS.Location = new System.Drawing.Point(40, 40);
      this.chkMIPAutoEmailToCMS.Name = "chkMIPAutoEmailToCMS";
      this.chkMIPAutoEmailToCMS.Size = new System.Drawing.Size(416, 16);
      this.chkMIPAutoEmailToCMS.TabIndex = 4;
      this.chkMIPAutoEmailToCMS.Text = "E-mail a 2nd message to VendorCo (includes summary PDF and DNSBL CSV file)";
      this.chkMIPAutoEmailToCMS.CheckedChanged += new System.EventHandler(this.chkMIPAutoEmailToCMS_CheckedChanged);
      // 
      // lblAutoEmailCMSComment
      // 
      this.lblAutoEmailCMSComment.Location = new System.Drawing.Point(56, 64);
      this.lblAutoEmailCMSComment.Name = "lblAutoEmailCMSComment";
      this.lblAutoEmailCMSComment.Size = new System.Drawing.Size(368, 32);
      this.lblAutoEmailCMSComment.TabIndex = 5;
      this.lblAutoEmailCMSComment.Text = "( Information in summary report and data file are used for statistical purposes t" +
          "o gauge how well various DNSBLs perform at various sites )";
      // 
      // pgMyMailServers
      // 
      this.pgMyMailServers.Controls.Add(this.grpAutoSendMyMailSvrReport);
      this.pgMyMailServers.Controls.Add(this.grpMyMailSvrRequeryPeriod);
      this.pgMyMailServers.Controls.Add(this.btnDelMailServer);
      this.pgMyMailServers.Controls.Add(this.btnAddMailServer);
      this.pgMyMailServers.Controls.Add(this.grpDNSBLServers);
      this.pgMyMailServers.Controls.Add(this.lvwMailServers);
      this.pgMyMailServers.Location = new System.Drawing.Point(4, 22);
      this.pgMyMailServers.Name = "pgMyMailServers";
      this.pgMyMailServers.Size = new System.Drawing.Size(544, 302);
      this.pgMyMailServers.TabIndex = 4;
      this.pgMyMailServers.Text = "My Mail Servers";
      // 
      // grpAutoSendMyMailSvrReport
      // 
      this.grpAutoSendMyMailSvrReport.Controls.Add(this.chkMMSSendOnlyWhenBlacklisted);
      this.grpAutoSendMyMailSvrReport.Controls.Add(this.chkMMSAutoSendReport);
      this.grpAutoSendMyMailSvrReport.Location = new System.Drawing.Point(8, 232);
      this.grpAutoSendMyMailSvrReport.Name = "grpAutoSendMyMailSvrReport";
      this.grpAutoSendMyMailSvrReport.Size = new System.Drawing.Size(424, 64);
      this.grpAutoSendMyMailSvrReport.TabIndex = 9;
      this.grpAutoSendMyMailSvrReport.TabStop = false;
      // 
      // chkMMSSendOnlyWhenBlacklisted
      // 
      this.chkMMSSendOnlyWhenBlacklisted.Location = new System.Drawing.Point(32, 24);
      this.chkMMSSendOnlyWhenBlacklisted.Name = "chkMMSSendOnlyWhenBlacklisted";
      this.chkMMSSendOnlyWhenBlacklisted.Size = new System.Drawing.Size(136, 24);
      this.chkMMSSendOnlyWhenBlacklisted.TabIndex = 1;
      this.chkMMSSendOnlyWhenBlacklisted.Text = "Only when blacklisted";
      this.chkMMSSendOnlyWhenBlacklisted.CheckStateChanged += new System.EventHandler(this.chkMMSSendOnlyWhenBlacklisted_CheckStateChanged);
      // 
      // chkMMSAutoSendReport
      // 
      this.chkMMSAutoSendReport.Location = new System.Drawing.Point(8, -8);
      this.chkMMSAutoSendReport.Name = "chkMMSAutoSendReport";
      this.chkMMSAutoSendReport.Size = new System.Drawing.Size(192, 32);
      this.chkMMSAutoSendReport.TabIndex = 0;
      this.chkMMSAutoSendReport.Text = "Auto-send My Mail Servers report";
      this.chkMMSAutoSendReport.CheckedChanged += new System.EventHandler(this.chkMMSAutoSendReport_CheckedChanged);
      // 
      // grpMyMailSvrRequeryPeriod
      // 
      this.grpMyMailSvrRequeryPeriod.Controls.Add(this.nudMMSRequeryPeriod);
      this.grpMyMailSvrRequeryPeriod.Location = new System.Drawing.Point(280, 120);
      this.grpMyMailSvrRequeryPeriod.Name = "grpMyMailSvrRequeryPeriod";
      this.grpMyMailSvrRequeryPeriod.Size = new System.Drawing.Size(152, 96);
      this.grpMyMailSvrRequeryPeriod.TabIndex = 8;
      this.grpMyMailSvrRequeryPeriod.TabStop = false;
      this.grpMyMailSvrRequeryPeriod.Text = "Requery Period (minutes)";
      // 
      // nudMMSRequeryPeriod
      // 
      this.nudMMSRequeryPeriod.Location = new System.Drawing.Point(24, 40);
      this.nudMMSRequeryPeriod.Maximum = new decimal(new int[] {
                                                                 1440,
                                                                 0,
                                                                 0,
                                                                 0});
      this.nudMMSRequeryPeriod.Minimum = new decimal(new int[] {
                                                                 60,
                                                                 0,
                                                                 0,
                                                                 0});
      this.nudMMSRequeryPeriod.Name = "nudMMSRequeryPeriod";
      this.nudMMSRequeryPeriod.Size = new System.Drawing.Size(96, 20);
      this.nudMMSRequeryPeriod.TabIndex = 7;
      this.nudMMSRequeryPeriod.Value = new decimal(new int[] {
                                                               60,
                                                               0,
                                                               0,
                                                               0});
      this.nudMMSRequeryPeriod.ValueChanged += new System.EventHandler(this.nudMMSRequeryPeriod_ValueChanged);
      // 
      // btnDelMailServer
      // 
      this.btnDelMailServer.Location = new System.Drawing.Point(448, 72);
      this.btnDelMailServer.Name = "btnDelMailServer";
      this.btnDelMailServer.Size = new System.Drawing.Size(80, 23);
      this.btnDelMailServer.TabIndex = 3;
      this.btnDelMailServer.Text = "Delete";
      this.btnDelMailServer.Click += new System.EventHandler(this.btnDelMailServer_Click);
      // 
      // btnAddMailServer
      // 
      this.btnAddMailServer.Location = new System.Drawing.Point(448, 40);
      this.btnAddMailServer.Name = "btnAddMailServer";
      this.btnAddMailServer.Size = new System.Drawing.Size(80, 23);
      this.btnAddMailServer.TabIndex = 2;
      this.btnAddMailServer.Text = "Add...";
      this.btnAddMailServer.Click += new System.EventHandler(this.btnAddMailServer_Click);
      // 
      // grpDNSBLServers
      // 
      this.grpDNSBLServers.Controls.Add(this.btnSelectFile);
      this.grpDNSBLServers.Controls.Add(this.rbUseMyMasterList);
      this.grpDNSBLServers.Controls.Add(this.rbUseCMSMasterList);
      this.grpDNSBLServers.Controls.Add(this.label4);
      this.grpDNSBLServers.Controls.Add(this.txtMyMasterListPath);
      this.grpDNSBLServers.Location = new System.Drawing.Point(8, 120);
      this.grpDNSBLServers.Name = "grpDNSBLServers";
      this.grpDNSBLServers.Size = new System.Drawing.Size(264, 96);
      this.grpDNSBLServers.TabIndex = 1;
      this.grpDNSBLServers.TabStop = false;
      this.grpDNSBLServers.Text = "DNSBL Servers";
      // 
      // btnSelectFile
      // 
      this.btnSelectFile.Location = new System.Drawing.Point(232, 62);
      this.btnSelectFile.Name = "btnSelectFile";
      this.btnSelectFile.Size = new System.Drawing.Size(24, 24);
      this.btnSelectFile.TabIndex = 7;
      this.btnSelectFile.Text = "...";
      this.btnSelectFile.Click += new System.EventHandler(this.btnSelectFile_Click);
      // 
      // rbUseMyMasterList
      // 
      this.rbUseMyMasterList.Location = new System.Drawing.Point(24, 40);
      this.rbUseMyMasterList.Name = "rbUseMyMasterList";
      this.rbUseMyMasterList.Size = new System.Drawing.Size(152, 24);
      this.rbUseMyMasterList.TabIndex = 6;
      this.rbUseMyMasterList.Text = "Use my Master list:";
      this.rbUseMyMasterList.Click += new System.EventHandler(this.rbUseMyMasterList_Click);
      // 
      // rbUseCMSMasterList
      // 
      this.rbUseCMSMasterList.Location = new System.Drawing.Point(24, 16);
      this.rbUseCMSMasterList.Name = "rbUseCMSMasterList";
      this.rbUseCMSMasterList.Size = new System.Drawing.Size(168, 24);
      this.rbUseCMSMasterList.TabIndex = 5;
      this.rbUseCMSMasterList.Text = "Use Master list from VendorCo";
      this.rbUseCMSMasterList.Click += new System.EventHandler(this.rbUseCMSMasterList_Click);
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(39, 64);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(32, 16);
      this.label4.TabIndex = 3;
      this.label4.Text = "Path:";
      this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // txtMyMasterListPath
      // 
      this.txtMyMasterListPath.Enabled = false;
      this.txtMyMasterListPath.Location = new System.Drawing.Point(80, 64);
      this.txtMyMasterListPath.Name = "txtMyMasterListPath";
      this.txtMyMasterListPath.Size = new System.Drawing.Size(144, 20);
      this.txtMyMasterListPath.TabIndex = 2;
      this.txtMyMasterListPath.Text = "";
      this.txtMyMasterListPath.TextChanged += new System.EventHandler(this.txtMyMasterListPath_TextChanged);
      // 
      // lvwMailServers
      // 
      this.lvwMailServers.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                     this.colMailServer,
                                                                                     this.colIP,
                                                                                     this.colDesc});
      this.lvwMailServers.FullRowSelect = true;
      this.lvwMailServers.Location = new System.Drawing.Point(8, 16);
      this.lvwMailServers.Name = "lvwMailServers";
      this.lvwMailServers.Size = new System.Drawing.Size(424, 88);
      this.lvwMailServers.TabIndex = 0;
      this.lvwMailServers.View = System.Windows.Forms.View.Details;
      this.lvwMailServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwMailServers_KeyDown);
      this.lvwMailServers.DoubleClick += new System.EventHandler(this.lvwMailServers_DoubleClick);
      // 
      // colMailServer
      // 
      this.colMailServer.Text = "Mail Server";
      this.colMailServer.Width = 92;
      // 
      // colIP
      // 
      this.colIP.Text = "IP";
      this.colIP.Width = 91;
      // 
      // colDesc
      // 
      this.colDesc.Text = "Description";
      this.colDesc.Width = 235;
      // 
      // pgSQLConnection
      // 
      this.pgSQLConnection.Controls.Add(this.btnTestConnection);
      this.pgSQLConnection.Controls.Add(this.txtServerName);
      this.pgSQLConnection.Controls.Add(this.txtConnectionString);
      this.pgSQLConnection.Controls.Add(this.rbSQLServerAuth);
      this.pgSQLConnection.Controls.Add(this.rbWindowsAuth);
      this.pgSQLConnection.Controls.Add(this.label3);
      this.pgSQLConnection.Controls.Add(this.label2);
      this.pgSQLConnection.Controls.Add(this.grpAuthType);
      this.pgSQLConnection.Location = new System.Drawing.Point(4, 22);
      this.pgSQLConnection.Name = "pgSQLConnection";
      this.pgSQLConnection.Size = new System.Drawing.Size(544, 302);
      this.pgSQLConnection.TabIndex = 0;
      this.pgSQLConnection.Text = "Praetor SQL Connection";
      this.pgSQLConnection.Validating += new System.ComponentModel.CancelEventHandler(this.pgSQLConnection_Validating);
      this.pgSQLConnection.Enter += new System.EventHandler(this.pgSQLConnection_Enter);
      // 
      // btnTestConnection
      // 
      this.btnTestConnection.Location = new System.Drawing.Point(184, 207);
      this.btnTestConnection.Name = "btnTestConnection";
      this.btnTestConnection.Size = new System.Drawing.Size(120, 24);
      this.btnTestConnection.TabIndex = 29;
      this.btnTestConnection.Text = "Test Connection";
      this.btnTestConnection.Click += new System.EventHandler(this.btnTestConnection_Click);
      // 
      // txtServerName
      // 
      this.txtServerName.Location = new System.Drawing.Point(80, 24);
      this.txtServerName.Name = "txtServerName";
      this.txtServerName.Size = new System.Drawing.Size(144, 20);
      this.txtServerName.TabIndex = 21;
      this.txtServerName.Text = "(local)";
      this.txtServerName.TextChanged += new System.EventHandler(this.txtServerName_TextChanged);
      // 
      // txtConnectionString
      // 
      this.txtConnectionString.Location = new System.Drawing.Point(16, 235);
      this.txtConnectionString.Multiline = true;
      this.txtConnectionString.Name = "txtConnectionString";
      this.txtConnectionString.Size = new System.Drawing.Size(520, 61);
      this.txtConnectionString.TabIndex = 17;
      this.txtConnectionString.Text = "";
      // 
      // rbSQLServerAuth
      // 
      this.rbSQLServerAuth.Location = new System.Drawing.Point(24, 115);
      this.rbSQLServerAuth.Name = "rbSQLServerAuth";
      this.rbSQLServerAuth.Size = new System.Drawing.Size(192, 16);
      this.rbSQLServerAuth.TabIndex = 23;
      this.rbSQLServerAuth.Text = "Use SQL Server authentication";
      // 
      // rbWindowsAuth
      // 
      this.rbWindowsAuth.Location = new System.Drawing.Point(24, 91);
      this.rbWindowsAuth.Name = "rbWindowsAuth";
      this.rbWindowsAuth.Size = new System.Drawing.Size(184, 16);
      this.rbWindowsAuth.TabIndex = 22;
      this.rbWindowsAuth.Text = "Use Windows authentication";
      this.rbWindowsAuth.CheckedChanged += new System.EventHandler(this.rbAuthType_Changed);
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(24, 24);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(48, 16);
      this.label3.TabIndex = 20;
      this.label3.Text = "Server:";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(24, 219);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(136, 16);
      this.label2.TabIndex = 16;
      this.label2.Text = "Connection String:";
      // 
      // grpAuthType
      // 
      this.grpAuthType.Controls.Add(this.lblUsername);
      this.grpAuthType.Controls.Add(this.lblPassword);
      this.grpAuthType.Controls.Add(this.txtUsername);
      this.grpAuthType.Controls.Add(this.txtPassword);
      this.grpAuthType.Location = new System.Drawing.Point(16, 67);
      this.grpAuthType.Name = "grpAuthType";
      this.grpAuthType.Size = new System.Drawing.Size(352, 128);
      this.grpAuthType.TabIndex = 28;
      this.grpAuthType.TabStop = false;
      this.grpAuthType.Text = "Authentication Type";
      // 
      // lblUsername
      // 
      this.lblUsername.Location = new System.Drawing.Point(88, 83);
      this.lblUsername.Name = "lblUsername";
      this.lblUsername.Size = new System.Drawing.Size(72, 16);
      this.lblUsername.TabIndex = 24;
      this.lblUsername.Text = "Username:";
      this.lblUsername.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // lblPassword
      // 
      this.lblPassword.Location = new System.Drawing.Point(88, 107);
      this.lblPassword.Name = "lblPassword";
      this.lblPassword.Size = new System.Drawing.Size(72, 16);
      this.lblPassword.TabIndex = 25;
      this.lblPassword.Text = "Password:";
      this.lblPassword.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // txtUsername
      // 
      this.txtUsername.Location = new System.Drawing.Point(168, 80);
      this.txtUsername.Name = "txtUsername";
      this.txtUsername.Size = new System.Drawing.Size(160, 20);
      this.txtUsername.TabIndex = 26;
      this.txtUsername.Text = "";
      this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_Changed);
      // 
      // txtPassword
      // 
      this.txtPassword.Location = new System.Drawing.Point(168, 104);
      this.txtPassword.Name = "txtPassword";
      this.txtPassword.Size = new System.Drawing.Size(160, 20);
      this.txtPassword.TabIndex = 27;
      this.txtPassword.Text = "";
      this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_Changed);
      // 
      // pgSQLCriteria
      // 
      this.pgSQLCriteria.Controls.Add(this.groupBox3);
      this.pgSQLCriteria.Controls.Add(this.groupBox2);
      this.pgSQLCriteria.Controls.Add(this.groupBox1);
      this.pgSQLCriteria.Location = new System.Drawing.Point(4, 22);
      this.pgSQLCriteria.Name = "pgSQLCriteria";
      this.pgSQLCriteria.Size = new System.Drawing.Size(544, 302);
      this.pgSQLCriteria.TabIndex = 3;
      this.pgSQLCriteria.Text = "Praetor SQL Criteria";
      this.pgSQLCriteria.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.txtSubject);
      this.groupBox3.Controls.Add(this.txtRuleDesc);
      this.groupBox3.Controls.Add(this.label9);
      this.groupBox3.Controls.Add(this.label8);
      this.groupBox3.Location = new System.Drawing.Point(16, 192);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Size = new System.Drawing.Size(368, 96);
      this.groupBox3.TabIndex = 14;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "With specific values found in the following fields:";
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
      // groupBox2
      // 
      this.groupBox2.Controls.Add(this.nudIPLimit);
      this.groupBox2.Location = new System.Drawing.Point(400, 192);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Size = new System.Drawing.Size(136, 96);
      this.groupBox2.TabIndex = 13;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "IP Count Limit:";
      // 
      // nudIPLimit
      // 
      this.nudIPLimit.Location = new System.Drawing.Point(32, 40);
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
      this.nudIPLimit.Size = new System.Drawing.Size(64, 20);
      this.nudIPLimit.TabIndex = 2;
      this.nudIPLimit.Value = new decimal(new int[] {
                                                      100,
                                                      0,
                                                      0,
                                                      0});
      this.nudIPLimit.ValueChanged += new System.EventHandler(this.nudIPLimit_ValueChanged);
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
      this.groupBox1.Location = new System.Drawing.Point(16, 24);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(520, 144);
      this.groupBox1.TabIndex = 12;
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
      this.rbLast30Days.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbLast7Days
      // 
      this.rbLast7Days.Location = new System.Drawing.Point(416, 64);
      this.rbLast7Days.Name = "rbLast7Days";
      this.rbLast7Days.Size = new System.Drawing.Size(90, 16);
      this.rbLast7Days.TabIndex = 23;
      this.rbLast7Days.Text = "Last 7 days";
      this.rbLast7Days.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbThisWeek
      // 
      this.rbThisWeek.Location = new System.Drawing.Point(240, 64);
      this.rbThisWeek.Name = "rbThisWeek";
      this.rbThisWeek.Size = new System.Drawing.Size(80, 16);
      this.rbThisWeek.TabIndex = 19;
      this.rbThisWeek.Text = "This week";
      this.rbThisWeek.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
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
      this.rbToday.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbCustom
      // 
      this.rbCustom.Location = new System.Drawing.Point(240, 112);
      this.rbCustom.Name = "rbCustom";
      this.rbCustom.Size = new System.Drawing.Size(80, 16);
      this.rbCustom.TabIndex = 25;
      this.rbCustom.Text = "Custom";
      this.rbCustom.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbLastMonth
      // 
      this.rbLastMonth.Location = new System.Drawing.Point(328, 88);
      this.rbLastMonth.Name = "rbLastMonth";
      this.rbLastMonth.Size = new System.Drawing.Size(80, 16);
      this.rbLastMonth.TabIndex = 22;
      this.rbLastMonth.Text = "Last month";
      this.rbLastMonth.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbLastWeek
      // 
      this.rbLastWeek.Location = new System.Drawing.Point(328, 64);
      this.rbLastWeek.Name = "rbLastWeek";
      this.rbLastWeek.Size = new System.Drawing.Size(80, 16);
      this.rbLastWeek.TabIndex = 20;
      this.rbLastWeek.Text = "Last week";
      this.rbLastWeek.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbYesterday
      // 
      this.rbYesterday.Location = new System.Drawing.Point(328, 40);
      this.rbYesterday.Name = "rbYesterday";
      this.rbYesterday.Size = new System.Drawing.Size(80, 16);
      this.rbYesterday.TabIndex = 18;
      this.rbYesterday.Text = "Yesterday";
      this.rbYesterday.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
      // 
      // rbThisMonth
      // 
      this.rbThisMonth.Location = new System.Drawing.Point(240, 88);
      this.rbThisMonth.Name = "rbThisMonth";
      this.rbThisMonth.Size = new System.Drawing.Size(80, 16);
      this.rbThisMonth.TabIndex = 21;
      this.rbThisMonth.Text = "This month";
      this.rbThisMonth.Click += new System.EventHandler(this.pgSQLCriteria_DateRange_RB_Clicked);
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
      this.dtEnd.CloseUp += new System.EventHandler(this.pgSQLCriteria_DateRange_StartEnd_CloseUp);
      this.dtEnd.Validated += new System.EventHandler(this.pgSQLCriteria_DateRange_StartEnd_Validated);
      // 
      // dtStart
      // 
      this.dtStart.Location = new System.Drawing.Point(16, 40);
      this.dtStart.Name = "dtStart";
      this.dtStart.Size = new System.Drawing.Size(192, 20);
      this.dtStart.TabIndex = 14;
      this.dtStart.CloseUp += new System.EventHandler(this.pgSQLCriteria_DateRange_StartEnd_CloseUp);
      this.dtStart.Validated += new System.EventHandler(this.pgSQLCriteria_DateRange_StartEnd_Validated);
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(392, 336);
      this.btnOK.Name = "btnOK";
      this.btnOK.TabIndex = 1;
      this.btnOK.Text = "OK";
      this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(472, 336);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      // 
      // SettingsDlg
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(552, 366);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.tabctrlMain);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
	    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "SettingsDlg";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Settings";
      this.Load += new System.EventHandler(this.SettingsDlg_Load);
      this.tabctrlMain.ResumeLayout(false);
      this.pgGeneral.ResumeLayout(false);
      this.groupBox4.ResumeLayout(false);
      this.pgMyIPs.ResumeLayout(false);
      this.grpMIPAutoEmail.ResumeLayout(false);
      this.pgMyMailServers.ResumeLayout(false);
      this.grpAutoSendMyMailSvrReport.ResumeLayout(false);
      this.grpMyMailSvrRequeryPeriod.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.nudMMSRequeryPeriod)).EndInit();
      this.grpDNSBLServers.ResumeLayout(false);
      this.pgSQLConnection.ResumeLayout(false);
      this.grpAuthType.ResumeLayout(false);
      this.pgSQLCriteria.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.nudIPLimit)).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    
    /// <summary>
    /// The Load event fills the controls before the starting tab is selected, so the selected page
    /// already shows its values.
    /// </summary>
    private void SettingsDlg_Load(System.Object sender, System.EventArgs e) {
      Execute_Load(sender, e);
      SelectSpecifiedTabPage();
    }


    // Generic events of the dlg
    private void btnOK_Click(System.Object sender, System.EventArgs e) {
      // A page's OK step runs only if its bit is in the current mask and something on any page
      // changed. If nothing changed, the settings keep their values even though the dialog still
      // closes with OK through the button's DialogResult.
      if (m_bChanged) {
        if ((m_iAvailableTabPages&TPAGE_GENERAL) > 0)
          pgGeneral_btnOK_Click(sender, e);

        if ((m_iAvailableTabPages&TPAGE_MYIPS) > 0)
          pgMyIPs_btnOK_Click(sender, e);

        if ((m_iAvailableTabPages&TPAGE_MYMAILSERVERS) > 0)
          pgMyMailServers_btnOK_Click(sender, e);
      
        if ((m_iAvailableTabPages&TPAGE_SQLCONNECTION) > 0)
          pgSQLConnection_btnOK_Click(sender, e);
      
        if ((m_iAvailableTabPages&TPAGE_SQLCRITERIA) > 0)
          pgSQLCriteria_btnOK_Click(sender, e);
      }
    }
    private void btnCancel_Click(System.Object sender, System.EventArgs e) {
      this.DialogResult = DialogResult.Cancel;
    }

    /////////////////////// Page Handlers (BEGIN) //////////////////////////

    #region pgGeneral
    private void pgGeneral_Ctor() {
      txtEmailAddr.Text = m_Settings.m_sEmailAddress;
      // An empty registered address falls back to the reporting address, so the registration box
      // starts filled when only that address is known.
      txtRegEmail.Text  = (m_Settings.m_sRegisteredEmail == "") ? m_Settings.m_sEmailAddress : m_Settings.m_sRegisteredEmail;
      txtAC.Text = m_Settings.m_sAC;
      m_bOrigHideWdwValue = m_Settings.m_bHideSponsorWdw;
      m_bHideWdwDiffFromOrig = false;
      m_bBecameRegistered = false;
    }
    private void pgGeneral_Load(System.Object sender, System.EventArgs e) {
      // Runs again after activation, when IsFree has turned false. It then hides the registration
      // button, locks the registration fields, shows the PRO-only controls and sets the licence
      // label to "PRO".
      btnRegister.Visible      = m_FSet.IsFree;
      lblLicenseType.Text	     = (m_FSet.IsFree ? "FREE" : "PRO" );
      txtRegEmail.Enabled      = m_FSet.IsFree;
      txtAC.Enabled	           = m_FSet.IsFree;
      btnRegister.Visible      = m_FSet.IsFree;
      btnRegister.Enabled      = IsEnoughInfoToRegister();

      chkHideSponsorWdw.Visible = !m_FSet.IsFree;      
      chkHideSponsorWdw.Checked = m_Settings.m_bHideSponsorWdw;      

      if ((txtEmailAddr.Text == "") && (txtRegEmail.Text != "")) 
        txtEmailAddr.Text = txtRegEmail.Text;

      txtEmailAddr.Visible = !m_FSet.IsFree;
      lblEmailAddr.Visible = !m_FSet.IsFree;
            
      btnSeeProFeatures.Visible = m_FSet.IsFree;
      pictProLogo.Visible = !(m_FSet.IsFree);
    }
    private void pgGeneral_Changed() {
      m_bChanged = true;
    }
    private void pgGeneral_btnOK_Click(System.Object sender, System.EventArgs e) {
      m_Settings.m_sEmailAddress = txtEmailAddr.Text;
      m_Settings.m_bHideSponsorWdw = chkHideSponsorWdw.Checked;

    }
    private void txtEmailAddr_TextChanged(System.Object sender, System.EventArgs e) {
      pgGeneral_Changed();
    }
    
    /// <summary>
    /// Posts the registration address to the registration server, formatting it into the query
    /// string as entered. Success means only that WebHelper.Post returned a non-null response
    /// within the 5000 timeout argument; the response content is not examined.
    /// </summary>
    private bool WebPostActivation(string sRegEmail) {
      bool bResult = false;
      // Notify the registration server that this user has become a PRO user
      string sPostURL = string.Format("http://www.vendorco.example/BLMPro/BLMRegister.ASP?id={0}", 
                                      sRegEmail);
      WebResponse wr = WebHelper.Post(sPostURL, 5000);
      if (wr!=null)
        bResult = true;
      return bResult;
    }

    private void btnRegister_Click(System.Object sender, System.EventArgs e) {
      // Eliminate any spaces entered by mistake
      txtRegEmail.Text = txtRegEmail.Text.Replace(" ",""); 
      txtAC.Text = txtAC.Text.ToUpper().Replace(" ",""); 

      LicenseDlg Lic = new LicenseDlg(m_MainForm, "DNSBLTracker.LicensePRO.rtf");
      if (Lic.ShowDialog() == DialogResult.OK) {
        // ActivateNow decides whether the address and code are accepted. Only after that is the
        // server notified, and if the notice fails the activation is undone with DeActivateNow.
        bool bActivationAttempted = m_Settings.ActivateNow(txtRegEmail.Text, txtAC.Text);
        if (bActivationAttempted) {
          if (WebPostActivation(txtRegEmail.Text)) {
            m_MainForm.GiveInfoMsg("You successfully activated the PRO version of BL-Monitor!");
            m_FSet.DetermineMode();
            m_bBecameRegistered = true;
            // Rebuilds the dialog for the new licence in the order these steps need: restore all
            // pages, recompute the mask, remove disallowed pages, mark a change so OK saves, then
            // reload every page's controls.
            ResetTabPages();
            EnforceFeatureSet();
            ShowSpecifiedTabPages();
            pgGeneral_Changed();
            Execute_Load(sender, e);
            lblLicenseType.Refresh();
            // With Cancel disabled, the only way to close the dialog through its buttons is OK,
            // which saves the settings.
            btnCancel.Enabled = false; // can't go back
          }
          else {
            m_Settings.DeActivateNow();
            m_MainForm.GiveWarningMsg(
              "The registration process could not complete.\r\nEither the registration server may be down temporarily\r\nor your machine may be having difficulty accessing\r\nthe Internet.\r\n\r\nPlease try again later."
              );
          }
        }
        else
          m_MainForm.GiveWarningMsg(
            "The activation code is incorrect or the email address you entered\r\nis not the same as the one used to purchase BL-Monitor PRO.\r\n\r\nPlease check that both registered email address and activation codes\r\nwere entered correctly and try again."
            );
      }
    }
    private bool IsEnoughInfoToRegister() {
      bool bResult = false;
      // The '@' must be found after the first character, so "@x" fails and "a@x" passes. Any
      // non-empty activation code is enough here; its value is checked only by ActivateNow.
      if ((txtRegEmail.Text.IndexOf('@') > 0) && (txtAC.Text != ""))
        bResult = true;
      return bResult;
    }
    private void txtAC_TextChanged(object sender, System.EventArgs e) {
      btnRegister.Enabled = IsEnoughInfoToRegister();
    }
    private void txtRegEmail_TextChanged(object sender, System.EventArgs e) {
      btnRegister.Enabled = IsEnoughInfoToRegister();
    }
    private void chkHideSponsorWdw_CheckedChanged(object sender, System.EventArgs e) {
      // Once the checkbox has differed from its starting value, the flag stays true even if the
      // box is toggled back.
      if (chkHideSponsorWdw.Checked != m_bOrigHideWdwValue)
        m_bHideWdwDiffFromOrig = true;
      pgGeneral_Changed();
    }

    #endregion
  
    #region pgMyIPs
    private void pgMyIPs_Ctor() {
    }
    private void pgMyIPs_Load(System.Object sender, System.EventArgs e) {
      chkMIPAutoEmail.Checked = m_Settings.m_bAutoEmailMIPReports;
      chkMIPAutoEmailToCMS.Checked = m_Settings.m_bAutoEmailMIPReportsToCMS;
      // The second-recipient checkbox and its note are usable only while the main auto-email
      // checkbox is ticked. chkMIPAutoEmail_CheckedChanged keeps the same rule afterwards.
      chkMIPAutoEmailToCMS.Enabled = chkMIPAutoEmail.Checked;
      lblAutoEmailCMSComment.Enabled = chkMIPAutoEmail.Checked;
    }
    
    private void pgMyIPs_Changed() {
      m_bChanged = true;
    }
    private void pgMyIPs_btnOK_Click(System.Object sender, System.EventArgs e) {
      m_Settings.m_bAutoEmailMIPReports = chkMIPAutoEmail.Checked;
      m_Settings.m_bAutoEmailMIPReportsToCMS = chkMIPAutoEmailToCMS.Checked;
    }

    private void chkMIPAutoEmail_CheckedChanged(object sender, System.EventArgs e) {
      chkMIPAutoEmailToCMS.Enabled = chkMIPAutoEmail.Checked;
      lblAutoEmailCMSComment.Enabled = chkMIPAutoEmail.Checked;
      pgMyIPs_Changed();
    }

    private void chkMIPAutoEmailToCMS_CheckedChanged(object sender, System.EventArgs e) {
      pgMyIPs_Changed();
    }
    #endregion

    #region pgMyMailServers
    private void pgMyMailServers_Ctor() {
      // All list edits go to this separate collection. The settings' collection is replaced only
      // in pgMyMailServers_btnOK_Click.
      m_tmpMailSvrColl = new MailServerCollection(m_Settings.m_MailSvrColl);
      m_bChanged_MyMailSvrColl = false;
      m_bMMSNeedToReloadMasterList = false;
    }
    private void AdjustColumnWidth(ListView lvwCtrl, int iCol, int iWidth) {
      lvwCtrl.Columns[iCol].Width = iWidth;
    }
    private void AdjustColumnWidths(ListView lvwCtrl) {
      int nRows = lvwCtrl.Items.Count;
      int nColWidth;
      int nCols = lvwCtrl.Columns.Count;
      for (int ii=0; ii<nCols; ii++) {
        // A width of -1 sizes a column to its longest item and -2 sizes it to its header, so an
        // empty list still shows readable headers.
        nColWidth = (nRows > 0) ? -1 /*AutoSize*/ : -2; /*To fit the header size*/
        lvwCtrl.Columns[ii].Width = nColWidth;
      }
    }
    private void pgMyMailServers_Load(System.Object sender, System.EventArgs e) {
      // Guards the writes below. The radio buttons, path box, spin box and checkboxes all raise
      // change events that would otherwise mark the page as changed.
      m_bLoading = true;
      rbUseCMSMasterList.Checked = m_Settings.m_bMMSUseCMSMasterList;
      rbUseMyMasterList.Checked = !(rbUseCMSMasterList.Checked);
      txtMyMasterListPath.Text = m_Settings.m_sMMSMyMasterDNSBLPath;
      txtMyMasterListPath.Enabled = !(m_Settings.m_bMMSUseCMSMasterList);
      int nMin = m_FSet.Limit(BLMFeature.FS_MIN_RQRYPERIOD);
      int nMax = m_FSet.Limit(BLMFeature.FS_MAX_RQRYPERIOD);
      nudMMSRequeryPeriod.Minimum = (decimal)nMin;
      nudMMSRequeryPeriod.Maximum = (decimal)nMax;
      // The stored period is clamped into the licence range before it is assigned, because
      // NumericUpDown.Value throws when it is outside Minimum to Maximum. For example, with limits
      // 60 to 1440 a stored 30 becomes 60 and a stored 2000 becomes 1440. The clamped value is
      // also written back into the settings.
      if (nMin > m_Settings.m_iMMSRequeryPeriod)
        m_Settings.m_iMMSRequeryPeriod = nMin;
      if (nMax < m_Settings.m_iMMSRequeryPeriod)
        m_Settings.m_iMMSRequeryPeriod = nMax;
      nudMMSRequeryPeriod.Value = (decimal)(m_Settings.m_iMMSRequeryPeriod);

      chkMMSAutoSendReport.Checked = m_Settings.m_bMMSAutoSendReport;
      chkMMSSendOnlyWhenBlacklisted.Checked = m_Settings.m_bMMSSendOnlyWhenBlacklisted;
      // "Only when blacklisted" is usable only while auto-send is ticked.
      // chkMMSAutoSendReport_CheckedChanged keeps the same rule afterwards.
      chkMMSSendOnlyWhenBlacklisted.Enabled = chkMMSAutoSendReport.Checked;

      // Rows are added in collection order. Index i in the list view therefore matches index i in
      // m_tmpMailSvrColl, which pgMyMailServers_DelSelectedServers depends on.
      foreach (MailServerInfo svr in m_tmpMailSvrColl) {
        pgMyMailServers_AddListViewItem(svr);
      }
      AdjustColumnWidths(lvwMailServers);
      m_bLoading = false;
    }
    private void pgMyMailServers_btnOK_Click(System.Object sender, System.EventArgs e) {
      // The settings receive a new collection built from the working one. The working one can be
      // edited again without touching the settings' object.
      m_Settings.m_MailSvrColl = new MailServerCollection(m_tmpMailSvrColl);
      m_Settings.m_sMMSMyMasterDNSBLPath = txtMyMasterListPath.Text;
      m_Settings.m_bMMSUseCMSMasterList = rbUseCMSMasterList.Checked;
      m_Settings.m_bMMSAutoSendReport = chkMMSAutoSendReport.Checked;
      m_Settings.m_bMMSSendOnlyWhenBlacklisted = chkMMSSendOnlyWhenBlacklisted.Checked;
      try {
        // Convert.ToInt32 on the decimal value can throw. Any failure stores
        // BLMSettings.DEFAULT_MMS_REQUERYPERIOD instead.
        m_Settings.m_iMMSRequeryPeriod = Convert.ToInt32(nudMMSRequeryPeriod.Value);
      } catch {
        m_Settings.m_iMMSRequeryPeriod = BLMSettings.DEFAULT_MMS_REQUERYPERIOD;
      }
    }
    private void pgMyMailServers_Changed() {
      // Ignored while pgMyMailServers_Load fills the controls. Outside loading it marks both the
      // dialog and the mail-server list as changed.
      if (!m_bLoading) {
        m_bChanged = true;
        m_bChanged_MyMailSvrColl = true;
      }
    }

    private ListViewItem pgMyMailServers_AddListViewItem(MailServerInfo SvrInfo) {
      ListViewItem li;

      li = lvwMailServers.Items.Add(SvrInfo.m_sServerName);
      if (li != null) {
        li.Checked = SvrInfo.m_bChecked;
        // The loop runs for ii = 1 and 2 and adds the IP and description subitems. EditServer
        // relies on these being SubItems[1] and [2], matching colIP and colDesc.
        for (int ii=1; ii<=2; ii++) {
          switch (ii) {
            case 1: li.SubItems.Add(SvrInfo.m_sIP);   break;
            case 2: li.SubItems.Add(SvrInfo.m_sDesc); break;
            default: li.SubItems.Add("");             break;
          }
        }
      }
      return li;
    }
    private ListViewItem pgMyMailServers_AddMailServerItem(string sMailServer, string sIP, string sDesc, bool bChecked) {
      ListViewItem li = null;
      int nCurSvrs = m_tmpMailSvrColl.Count;
      int nMaxSvrs = m_FSet.Limit(BLMFeature.FS_MAXMMS_MAILSERVERS);
      if (nCurSvrs < nMaxSvrs) {
        // Find returns a negative value when no server has that name. A duplicate name therefore
        // adds nothing and returns null, the same result as reaching the count limit.
        int iFound = m_tmpMailSvrColl.Find(sMailServer);
        if (iFound < 0) {
          MailServerInfo SvrInfo = new MailServerInfo(sMailServer, sIP, sDesc, bChecked);
          m_tmpMailSvrColl.Add(SvrInfo);
          li = pgMyMailServers_AddListViewItem(SvrInfo);
        }
      }
      else
        m_MainForm.UpdateStatusPanels("Maximum # of Mail Servers have already been reached.");
      return li;          
    }
    private ListViewItem pgMyMailServers_AddNewServer() {
      ListViewItem li = null; 

      int nCurSvrs = m_tmpMailSvrColl.Count;
      int nMaxSvrs = m_FSet.Limit(BLMFeature.FS_MAXMMS_MAILSERVERS);
      // The limit is checked before the entry dialog opens, so no details are asked for when no
      // room is left. For example, with a limit of 5 and 5 servers present, 6 > 5 refuses at once.
      if ((nCurSvrs+1) > nMaxSvrs) {
        m_MainForm.GiveWarningMsg("Maximum # of Mail Servers have already been reached.");
        m_MainForm.UpdateStatusPanels("Maximum # of Mail Servers have already been reached.");
        return null;
      }

      MailServerInfoDlg msid = new MailServerInfoDlg();
      if (msid.ShowDialog() == DialogResult.OK) {
        li = pgMyMailServers_AddMailServerItem(msid.MailServerName, 
                                               msid.MailServerIP, 
                                               msid.MailServerDesc, 
                                               msid.Checked);
        if (li != null) {
          li.EnsureVisible();
          // After the row is added, column 1, the IP column, is resized to fit its longest item.
          AdjustColumnWidth(lvwMailServers, 1, -1);
          lvwMailServers.Focus();

          pgMyMailServers_Changed();
        } else {
          m_MainForm.GiveErrorMsg("ERROR: Couldn't add new mail server.");
        }
      }

      return li;
    }
    public bool pgMyMailServers_DelSelectedServers() {
      bool bResult = true;
      int nSel = lvwMailServers.SelectedItems.Count;
      int iPrevSel = -1;
      // Remembers the position of the first selected row so a row near that spot can be reselected
      // once the deletions are done.
      if (nSel > 0 ) 
        iPrevSel = lvwMailServers.Items.IndexOf(lvwMailServers.SelectedItems[0]);

      // Selected rows are removed from last to first, each at the same index in the list view and
      // in the working collection. For example, with rows 0 to 4 and rows 3 and 4 selected, row 4
      // goes first, then row 3. Row 2 ends up selected because the saved position 3 is clamped to
      // the new last index.
      for (int ii=(nSel-1); ii>=0; ii--) {
        ListViewItem li = lvwMailServers.SelectedItems[ii];
        int iIndex = lvwMailServers.Items.IndexOf(li);
        lvwMailServers.Items.RemoveAt(iIndex);
        // Removing at the same index keeps the list view and the collection aligned; this depends
        // on both having been filled in the same order.
        m_tmpMailSvrColl.RemoveAt(iIndex);
        lvwMailServers.Focus();

        nSel = lvwMailServers.Items.Count;
        if (iPrevSel >= 0 && nSel>0) {
          if (iPrevSel >= nSel) iPrevSel = nSel-1;
          lvwMailServers.Items[iPrevSel].Selected = true;
        }
  
        pgMyMailServers_Changed();
      }
      // bResult is never changed, so the method always returns true.
      return bResult;
    }

    private void pgMyMailServers_EditServer() {
      int nSel = lvwMailServers.SelectedItems.Count;
      if (nSel>0) {
        int iIndex = lvwMailServers.Items.IndexOf(lvwMailServers.SelectedItems[0]);
        ListViewItem li = lvwMailServers.Items[iIndex];
        
        string sServerName = li.Text;
        // The server is found by the row's text, meaning its name. The entry returned is then
        // edited in place, and the row's text and sub-items are updated to match.
        MailServerInfo SvrInfo = m_tmpMailSvrColl.FindMailServerInfo(sServerName);
        if (SvrInfo != null) {
          MailServerInfoDlg msid = new MailServerInfoDlg(SvrInfo);
          if (msid.ShowDialog() == DialogResult.OK) {
            SvrInfo.m_sServerName = msid.MailServerName;
            SvrInfo.m_sIP = msid.MailServerIP;
            SvrInfo.m_sDesc = msid.MailServerDesc;
            SvrInfo.m_bChecked = msid.Checked;

            li.Text = msid.MailServerName;
            li.SubItems[1].Text = msid.MailServerIP;
            li.SubItems[2].Text = msid.MailServerDesc;
            li.Checked = msid.Checked;
            lvwMailServers.Refresh();

            pgMyMailServers_Changed();
          }
        }
      }
    }
    
    private void lvwMailServers_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
      // Delete removes the selected rows, Insert opens the add dialog and Enter edits the first
      // selected row. Other keys are ignored.
      switch (e.KeyValue) {
        case (int)(Keys.Delete):
          pgMyMailServers_DelSelectedServers();
          break;
        case (int)(Keys.Insert):
          pgMyMailServers_AddNewServer();
          break;
        case (int)(Keys.Enter):
          pgMyMailServers_EditServer();
          break;
      }
    }

    private void btnAddMailServer_Click(object sender, System.EventArgs e) {
      pgMyMailServers_AddNewServer();
    }

    private void btnDelMailServer_Click(object sender, System.EventArgs e) {
      pgMyMailServers_DelSelectedServers();
    }

    private void txtMyMasterListPath_TextChanged(object sender, System.EventArgs e) {
      pgMyMailServers_Changed();
    }
    private void lvwMailServers_DoubleClick(object sender, System.EventArgs e) {
      pgMyMailServers_EditServer();
    }

    private void rbUseCMSMasterList_Click(object sender, System.EventArgs e) {
      pgMyMailServers_Changed();
      txtMyMasterListPath.Enabled = false;
      btnSelectFile.Enabled = false;
      // Set on every click, even when the same choice is clicked again. The flag is public and
      // nothing in this class clears it afterwards.
      m_bMMSNeedToReloadMasterList = true;
    }

    private void rbUseMyMasterList_Click(object sender, System.EventArgs e) {
      pgMyMailServers_Changed();
      txtMyMasterListPath.Enabled = true;
      btnSelectFile.Enabled = true;
      m_bMMSNeedToReloadMasterList = true;
    }

    private void nudMMSRequeryPeriod_ValueChanged(object sender, System.EventArgs e) {
      pgMyMailServers_Changed();
    }

    private void chkMMSAutoSendReport_CheckedChanged(object sender, System.EventArgs e) {
      chkMMSSendOnlyWhenBlacklisted.Enabled = chkMMSAutoSendReport.Checked;
      pgMyMailServers_Changed();
    }

    private void chkMMSSendOnlyWhenBlacklisted_CheckStateChanged(object sender, System.EventArgs e) {
      pgMyMailServers_Changed();
    }

    private void btnSelectFile_Click(object sender, System.EventArgs e) {
      OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
      // The file filter allows only *.txt files to be picked.
      OpenFileDialog1.Filter = "Master DNSBL server list|*.txt";
      OpenFileDialog1.Title = "Select a DNSBL server file";
      if (OpenFileDialog1.ShowDialog() == DialogResult.OK) {
        txtMyMasterListPath.Text = OpenFileDialog1.FileName;
        m_bMMSNeedToReloadMasterList = true;
        pgMyMailServers_Changed();
      }
    }



    #endregion
    
    #region pgSQLConnection
    private void pgSQLConnection_Ctor() {
      // Starts empty. pgSQLConnection_Load then fills it from the settings through
      // SetConnectionValues.
      m_tmpConnSettings = new ConnectionSettings();
    }
    private void pgSQLConnection_Changed() {
      m_bChanged = true;
    }
    private void pgSQLConnection_Enter(object sender, System.EventArgs e) {
      // Only when focus comes from outside the page: Mono raises Enter again on every focus move
      // between the page's own controls, and after the page's Validating has cancelled a move
      // (moving focus then would also undo the cancel, so the clicked button keeps the mouse).
      if (!pgSQLConnection.ContainsFocus && !m_bSQLConnectionRefused)
        this.ActiveControl = txtServerName;
    }
    private void pgSQLConnection_Validating(object sender, CancelEventArgs e) {
      bool bOK = true;
      // Reads the current control values first, so the checks below see what the user typed rather
      // than the values loaded earlier.
      ControlToMemberVars();
      if (m_tmpConnSettings.m_sServerName == "") {
        MessageBox.Show("You must specify a Server", "Error",
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
        bOK = false;
      }
      // With SQL Server authentication an empty username is refused; the password is not checked.
      // A blank server and a blank username can each show a message during the same validation.
      if (m_tmpConnSettings.m_iAuthType == ConnectionSettings.AUTHTYP_SQLSERVER && m_tmpConnSettings.m_sUsername == "") {
        MessageBox.Show("You must specify a username and password", "ERROR",
          MessageBoxButtons.OK, MessageBoxIcon.Warning);
        bOK = false;
      }
      // Records the outcome so pgSQLConnection_Enter can leave focus alone after a refused move.
      m_bSQLConnectionRefused = !bOK;
      if (!bOK)
        e.Cancel = true;
    }
    private void pgSQLConnection_Load(System.Object sender, System.EventArgs e) {
      // m_bLoading makes ControlToMemberVars do nothing while MemberVarsToControl sets each box.
      // Otherwise setting the server box would raise TextChanged and copy the still-unset username
      // and password boxes into m_tmpConnSettings.
      m_bLoading = true;
      SetConnectionValues(m_Settings.m_ConnSettings);
      MemberVarsToControl();
      m_bLoading = false;
    }
    private void pgSQLConnection_btnOK_Click(System.Object sender, System.EventArgs e) {
      ControlToMemberVars();
      // Copies the six connection fields into the settings' ConnSettings object.
      GetConnectionValues(ref m_Settings.m_ConnSettings);
    }

    public void SetConnectionValues(ConnectionSettings Settings)
    {
      m_tmpConnSettings.m_sServerName = Settings.m_sServerName;
      m_tmpConnSettings.m_sWorkstationID = Settings.m_sWorkstationID;
      m_tmpConnSettings.m_iAuthType = Settings.m_iAuthType;
      m_tmpConnSettings.m_sUsername = Settings.m_sUsername;
      m_tmpConnSettings.m_sPassword = Settings.m_sPassword;
      m_tmpConnSettings.m_sConnectionString = Settings.m_sConnectionString; 
    }
   
    public void GetConnectionValues(ref ConnectionSettings Settings)
    {
      Settings.m_sServerName = m_tmpConnSettings.m_sServerName;
      Settings.m_sWorkstationID = m_tmpConnSettings.m_sWorkstationID;
      Settings.m_iAuthType = m_tmpConnSettings.m_iAuthType;
      Settings.m_sUsername = m_tmpConnSettings.m_sUsername;
      Settings.m_sPassword = m_tmpConnSettings.m_sPassword;
      Settings.m_sConnectionString = m_tmpConnSettings.m_sConnectionString;
    }

    private void ControlToMemberVars() {
      // Skipped during loading, for the reason given in pgSQLConnection_Load. The authentication
      // type is taken from rbWindowsAuth alone; any other state counts as SQL Server
      // authentication.
      if (!m_bLoading) {
        m_tmpConnSettings.m_sConnectionString = txtConnectionString.Text;
        m_tmpConnSettings.m_sServerName = txtServerName.Text;
        m_tmpConnSettings.m_sUsername = txtUsername.Text;
        m_tmpConnSettings.m_sPassword = txtPassword.Text;
        m_tmpConnSettings.m_iAuthType = rbWindowsAuth.Checked ? ConnectionSettings.AUTHTYP_WINDOWS : ConnectionSettings.AUTHTYP_SQLSERVER;
      }
    }
    private void MemberVarsToControl() {
      txtServerName.Text = m_tmpConnSettings.m_sServerName;
      txtUsername.Text = m_tmpConnSettings.m_sUsername;
      txtPassword.Text = m_tmpConnSettings.m_sPassword;
      // A stored connection string takes priority over a generated one. It is set after the
      // server, username and password boxes, whose TextChanged handlers replace the connection
      // string box with a generated string, so this line decides what is finally shown.
      txtConnectionString.Text = (m_tmpConnSettings.m_sConnectionString != "") ? 
                                  m_tmpConnSettings.m_sConnectionString : GenerateConnectionString(m_tmpConnSettings);
      // Any stored type other than AUTHTYP_WINDOWS is shown as SQL Server authentication and
      // enables the username and password fields.
      bool bSQLServerAuth = ((m_tmpConnSettings.m_iAuthType == ConnectionSettings.AUTHTYP_WINDOWS) ? false : true);
      rbWindowsAuth.Checked = !bSQLServerAuth;
      rbSQLServerAuth.Checked = bSQLServerAuth;
      EnableSQLServerAuthFields(bSQLServerAuth);
    }
    private void EnableSQLServerAuthFields(bool bEnable) {
      lblUsername.Enabled = bEnable;
      lblPassword.Enabled = bEnable;
      txtUsername.Enabled = bEnable;
      txtPassword.Enabled = bEnable;
    }

    /// <summary>
    /// Builds a connection string for the PraetorLog database. For example, Windows authentication
    /// with server "(local)" gives "Server=(local); Database=PraetorLog; Persist Security
    /// Info=False; Trusted_Connection=True;". The SQL Server form also includes the username and
    /// the password as typed.
    /// </summary>
    public static string GenerateConnectionString(ConnectionSettings ConnSettings) {
      string sResult = "";
      if (ConnSettings.m_iAuthType == ConnectionSettings.AUTHTYP_WINDOWS) {
        sResult = string.Format("Server={0}; Database=PraetorLog; Persist Security Info=False; Trusted_Connection=True;", 
                                ConnSettings.m_sServerName);
      } else {
        sResult = string.Format("Server={0}; Database=PraetorLog; User ID={1}; Password={2}; Trusted_Connection=False", 
                                ConnSettings.m_sServerName, ConnSettings.m_sUsername, ConnSettings.m_sPassword);
      }
      return sResult;
    }

    private void txtWorkstationID_TextChanged(System.Object sender, System.EventArgs e) {
      pgSQLConnection_Changed(); 
      ControlToMemberVars();
      txtConnectionString.Text = GenerateConnectionString(m_Settings.m_ConnSettings); 
    }
   
    /// <summary>
    /// Wired only to rbWindowsAuth. Because both radio buttons sit directly on the same page,
    /// checking either one unchecks the other, so this handler runs for both choices. It
    /// regenerates the connection string, replacing any text typed into the connection string box.
    /// </summary>
    private void rbAuthType_Changed(System.Object sender, System.EventArgs e) {
      // MemberVarsToControl sets the fields and keeps a stored connection string itself
      if (m_bLoading) return;
      bool bWindowsAuth = rbWindowsAuth.Checked;
      m_tmpConnSettings.m_iAuthType = (bWindowsAuth ? ConnectionSettings.AUTHTYP_WINDOWS : ConnectionSettings.AUTHTYP_SQLSERVER); 
      EnableSQLServerAuthFields(!bWindowsAuth);

      pgSQLConnection_Changed();
      ControlToMemberVars();
      txtConnectionString.Text = GenerateConnectionString(m_tmpConnSettings);
    }
    private void txtUsername_Changed(System.Object sender, System.EventArgs e) {
      pgSQLConnection_Changed();
      ControlToMemberVars();
      // Each edit of the username, password or server regenerates the connection string from the
      // working values, replacing any text typed into the connection string box.
      txtConnectionString.Text = GenerateConnectionString(m_tmpConnSettings);
    }
    private void txtPassword_Changed(System.Object sender, System.EventArgs e) {
      pgSQLConnection_Changed();
      ControlToMemberVars();
      txtConnectionString.Text = GenerateConnectionString(m_tmpConnSettings);
    }
    private void txtServerName_TextChanged(System.Object sender, System.EventArgs e) {
      pgSQLConnection_Changed();
      ControlToMemberVars();
      txtConnectionString.Text = GenerateConnectionString(m_tmpConnSettings);
    }
    private void btnTestConnection_Click(System.Object sender, System.EventArgs e) {
      string sMsg = "";
      // The test uses the connection string box as it stands, so a hand-edited string is tested
      // exactly as typed.
      string sConnectionString = txtConnectionString.Text;
      m_MainForm.ShowStatusDlg("Attempting to make a connection...");
      Cursor.Current = Cursors.WaitCursor;
      try {
        SqlConnection dbConnection = new SqlConnection(sConnectionString);
        dbConnection.Open();
        sMsg = string.Format("Successful connection made.\n\nServer Version: {0}\n\n", 
                              dbConnection.ServerVersion);
        // The cursor and status dialog are reset on both the success path and the failure path
        // before the result message is shown.
        dbConnection.Close();
        Cursor.Current = Cursors.Default;
        m_MainForm.HideStatusDlg();
        m_MainForm.UpdateStatusPanels("Connection test was successful.");
        MessageBox.Show(sMsg, "Connection Test");

      } catch (Exception ex) {
        Cursor.Current = Cursors.Default;
        m_MainForm.HideStatusDlg();
        m_MainForm.UpdateStatusPanels("Connection test failed.");
        sMsg = string.Format("Connection failure.\n\n{0}\n\n", ex.Message);
        MessageBox.Show(sMsg, "Connection Test");
      }
    }
 
    #endregion


    #region pgSQLCriteria
      public void pgSQLCriteria_Ctor() {
        m_DTHelper = new DTHelper();
        m_tmpCriteria = new CriteriaData();
      }
      private void pgSQLCriteria_Changed() {
        m_bChanged = true;
      }
      private void pgSQLCriteria_Enter(object sender, System.EventArgs e) {
      }
      private void pgSQLCriteria_btnOK_Click(System.Object sender, System.EventArgs e) {
        UpdateSelectedCriteria();
        SaveSelectedCriteria();  
        m_Settings.m_Criteria = m_tmpCriteria;
      }
      private void pgSQLCriteria_Load(System.Object sender, System.EventArgs e) {
        DateTime dtStart = DateTime.MinValue;
        DateTime dtEnd = DateTime.MinValue;

        // Shares the settings' CriteriaData object instead of building a new one. The Save steps
        // therefore write straight into the object that the settings hold.
        m_tmpCriteria = m_Settings.m_Criteria;
      
        string strCriteria = m_tmpCriteria.m_sDateRangeShortcut.ToUpper();
        // Turns the stored shortcut name into current dates through DTHelper, so a saved
        // "LASTWEEK" shows the week before today's, not the week that was current when it was
        // saved. The comparison is not case-sensitive because the name is upper-cased first.
        switch ( strCriteria ) {
          case "THISWEEK":
            m_DTHelper.SetDates_ThisWeek( ref dtStart, ref dtEnd );
            break;
	
          case "THISMONTH":
            m_DTHelper.SetDates_ThisMonth( ref dtStart, ref dtEnd );
            break;

          case "YESTERDAY":
            m_DTHelper.SetDates_Yesterday( ref dtStart, ref dtEnd );
            break;
          
          case "LASTWEEK":
            m_DTHelper.SetDates_LastWeek( ref dtStart, ref dtEnd );
            break;

          case "LASTMONTH":
            m_DTHelper.SetDates_LastMonth( ref dtStart, ref dtEnd );
            break;

          case "LAST7DAYS":
            m_DTHelper.SetDates_LastNDays(ref dtStart, ref dtEnd, 7);
            break;

          case "LAST30DAYS":
            m_DTHelper.SetDates_LastNDays(ref dtStart, ref dtEnd, 30);
            break;

          case "TODAY":
            m_DTHelper.SetDates_Today( ref dtStart, ref dtEnd );
            break;

          // Custom, empty or unknown: use the stored dates
          case "CUSTOM":
          default:
            try {
              // Stored dates are parsed with the invariant culture, matching the "MM/dd/yyyy"
              // format used by SaveSelectedCriteria_DateRange.
              dtStart = Convert.ToDateTime(m_tmpCriteria.m_sStartDateTime, CultureInfo.InvariantCulture);
              dtEnd = Convert.ToDateTime(m_tmpCriteria.m_sEndDateTime, CultureInfo.InvariantCulture);
            } catch {
              // A stored date that cannot be parsed, or is missing, falls back to today's range.
              m_DTHelper.SetDates_Today( ref dtStart, ref dtEnd );
            }
            break;
        }
      
        this.dtStart.Value = dtStart;
        this.dtEnd.Value = dtEnd;


        // Setting Checked in code does not raise the radio buttons' Click handlers, so the dates
        // set above are not recalculated here.
        switch( strCriteria ) {
          case "THISWEEK":
            rbThisWeek.Checked = true; 
            break;
          case "THISMONTH":
            rbThisMonth.Checked = true; 
            break;
          case "YESTERDAY":
            rbYesterday.Checked = true; 
            break;
          case "LASTWEEK":
            rbLastWeek.Checked = true; 
            break;
          case "LASTMONTH":
            rbLastMonth.Checked = true; 
            break;
          case "LAST7DAYS":
            rbLast7Days.Checked = true; 
            break;
          case "LAST30DAYS":
            rbLast30Days.Checked = true; 
            break;
          case "TODAY":
            rbToday.Checked = true; 
            break;
          case "CUSTOM":
          default:
            rbCustom.Checked = true; 
            break;
        }

        // Maximum is set before Value, and the stored count is clamped into 1 to the licence
        // limit, because an out-of-range Value would throw. For example, with a limit of 50 a
        // stored 100 becomes 50, and a stored 0 becomes 1.
        int nMax = m_FSet.Limit(BLMFeature.FS_MAXMIP_IPS);
        nudIPLimit.Maximum = (decimal)nMax;
        nudIPLimit.Minimum = (decimal)1;
        if (m_tmpCriteria.m_iTopCount > nMax)
          m_tmpCriteria.m_iTopCount = nMax;
        if (m_tmpCriteria.m_iTopCount < 1)
          m_tmpCriteria.m_iTopCount = 1;
        nudIPLimit.Value = (decimal)(m_tmpCriteria.m_iTopCount);

        txtSubject.Text = m_tmpCriteria.m_sSubject;
        txtRuleDesc.Text = m_tmpCriteria.m_sRuleDesc;
      }
    
      /// <summary>
      /// Shared by the nine date-range radio buttons and by the criteria page's own Click event. A
      /// shortcut button fills both pickers from DTHelper, while Custom keeps the current picker
      /// values.
      /// </summary>
      private void pgSQLCriteria_DateRange_RB_Clicked(object sender, System.EventArgs e) {
        // Start from the current values of the date pickers
        DateTime dtStart = this.dtStart.Value;
        DateTime dtEnd = this.dtEnd.Value;

        // Switch according to the radio button pressed
        RadioButton rb = sender as RadioButton;
        // When the sender is not a radio button, such as the tab page, the name is null and no
        // case matches. The picker values are then written back unchanged, but the page is still
        // marked as changed.
        string name = (rb != null) ? rb.Name : null;
        switch (name) {
          case "rbCustom":
            break;

          case "rbToday":
            m_DTHelper.SetDates_Today(ref dtStart, ref dtEnd);
            break;
                  
          case "rbThisWeek":
            m_DTHelper.SetDates_ThisWeek(ref dtStart, ref dtEnd);
            break;

          case "rbThisMonth":
            m_DTHelper.SetDates_ThisMonth(ref dtStart, ref dtEnd);
            break;
      
          case "rbYesterday":
            m_DTHelper.SetDates_Yesterday(ref dtStart, ref dtEnd);
            break;

          case "rbLastWeek":
            m_DTHelper.SetDates_LastWeek(ref dtStart, ref dtEnd);
            break;

          case "rbLastMonth":
            m_DTHelper.SetDates_LastMonth(ref dtStart, ref dtEnd);
            break;

          case "rbLast7Days":
            m_DTHelper.SetDates_LastNDays(ref dtStart, ref dtEnd, 7);
            break;

          case "rbLast30Days":
            m_DTHelper.SetDates_LastNDays(ref dtStart, ref dtEnd, 30);
            break;
        
        }
        this.dtStart.Value = dtStart;
        this.dtEnd.Value = dtEnd;

        UpdateSelectedCriteria();
        pgSQLCriteria_Changed();
       }

      private void pgSQLCriteria_DateRange_StartEnd_CloseUp(object sender, System.EventArgs e) {
        // Picking a date from either calendar switches the range to Custom, so the shortcut no
        // longer overrides a hand-picked date on the next load.
        rbCustom.Checked = true;
        UpdateSelectedCriteria();
        pgSQLCriteria_Changed();
      }

      private void pgSQLCriteria_DateRange_StartEnd_Validated(object sender, System.EventArgs e) {
        rbCustom.Checked = true;
      }
      
      private string GetCriteriaText_DateRange() {
        DateTime dtStart = this.dtStart.Value;
        DateTime dtEnd = this.dtEnd.Value;
        // The first entry returned for the 'd' format is a short date in the current culture, so
        // this text is for display only.
        string[] saStart = dtStart.GetDateTimeFormats('d');
        string[] saEnd = dtEnd.GetDateTimeFormats('d');
        string strDateRange = "";
        if (rbToday.Checked) {
          strDateRange = "(Today)";
        } else if (rbThisWeek.Checked) {
          strDateRange = "(This week)";
        } else if (rbThisMonth.Checked) {
          strDateRange = "(This month)";
        } else if (rbYesterday.Checked) {
          strDateRange = "(Yesterday)";
        } else if (rbLastWeek.Checked) {
          strDateRange = "(Last week)";
        } else if (rbLastMonth.Checked) {
          strDateRange = "(Last month)";
        } else if (rbLast7Days.Checked) {
          strDateRange = "(Last 7 days)";
        } else if (rbLast30Days.Checked) {
          strDateRange = "(Last 30 days)";
        } else if (rbCustom.Checked) {
          strDateRange = "";
        }

        // Gives, for example, "Date range:\t[start - end]    (Last week)", or no suffix when
        // Custom is selected.
        string str = string.Format("Date range:\t[{0} - {1}]    {2}", saStart[0], saEnd[0], 
                                   strDateRange);   
        return(str);
      }
      private void UpdateSelectedCriteria() {
        GetCriteriaText_DateRange();
      }
      
      private void SaveSelectedCriteria_DateRange() {
        DateTime dtStart = this.dtStart.Value;
        DateTime dtEnd = this.dtEnd.Value;
        // "00:00:00" and "23:59:59" are fixed, so the stored range always covers whole days. An
        // end date of 5 March gives "03/05/yyyy 23:59:59", whatever the current culture.
        m_tmpCriteria.m_sStartDateTime = dtStart.ToString("MM/dd/yyyy 00:00:00", CultureInfo.InvariantCulture);
        m_tmpCriteria.m_sEndDateTime = dtEnd.ToString("MM/dd/yyyy 23:59:59", CultureInfo.InvariantCulture);

        string strRange = "";
        if (rbToday.Checked) {
          strRange = "TODAY";
        } else if (rbThisWeek.Checked) {
          strRange = "THISWEEK";
        } else if (rbThisMonth.Checked) {
          strRange = "THISMONTH";
        } else if (rbYesterday.Checked) {
          strRange = "YESTERDAY";
        } else if (rbLastWeek.Checked) {
          strRange = "LASTWEEK";
        } else if (rbLastMonth.Checked) {
          strRange = "LASTMONTH";
        } else if (rbLast7Days.Checked) {
          strRange = "LAST7DAYS";
        } else if (rbLast30Days.Checked) {
          strRange = "LAST30DAYS";
        } else if (rbCustom.Checked) {
          strRange = "";
        }
        // Custom is stored as an empty shortcut. pgSQLCriteria_Load sends an empty shortcut to its
        // default branch, which reads the stored dates back.
        m_tmpCriteria.m_sDateRangeShortcut = strRange;

      }
      private void SaveSelectedCriteria_IPLimit() { 
        try {
          int iNewVal = Convert.ToInt32(nudIPLimit.Value);
          // The spin box value is passed through the licence's EnforceLimit before it is stored.
          int iLimitIPs = m_FSet.EnforceLimit(BLMFeature.FS_MAXMIP_IPS, iNewVal);
          m_tmpCriteria.m_iTopCount = iLimitIPs;
        } catch {
          // If the conversion or the limit call throws, 100 is stored instead; this is the same
          // value as the spin box's designer default.
          m_tmpCriteria.m_iTopCount = 100;
        }
      }
      private void SaveSelectedCriteria_General() {
        m_tmpCriteria.m_sSubject = txtSubject.Text;
        m_tmpCriteria.m_sRuleDesc = txtRuleDesc.Text;
      }      
     
      /// <summary>
      /// Saves the dates and shortcut first, then the IP count, then the subject and rule text.
      /// Each step fills a different field of m_tmpCriteria.
      /// </summary>
      private void SaveSelectedCriteria() {
        SaveSelectedCriteria_DateRange();
        SaveSelectedCriteria_IPLimit();
        SaveSelectedCriteria_General();
      }
      
      private void nudIPLimit_ValueChanged(object sender, System.EventArgs e) {
        pgSQLCriteria_Changed();
      }

      
      private void tabctrlMain_SelectedIndexChanged(object sender, System.EventArgs e) {
      }
      
      private void txtRuleDesc_TextChanged(object sender, System.EventArgs e) {
        pgSQLCriteria_Changed();
      }
      private void txtSubject_TextChanged(object sender, System.EventArgs e) {
        pgSQLCriteria_Changed();
      }
    #endregion

    private void btnSeeProFeatures_Click(object sender, System.EventArgs e) {
      // Opens the comparison page by starting IExplore.exe with the page address as its argument.
      System.Diagnostics.Process.Start("IExplore.exe", "http://www.vendorco.example/blmpro/Info/BLMCompare.htm");
    }



  }


}
