/*
 * Runs the main window of a tool that checks IP addresses against DNS blacklist (DNSBL) servers,
 * either interactively or as a one-shot command-line export and mail run. Main enforces a single
 * instance and creates frmMain. The constructor reads the XML settings and feature set.
 * frmMain_Load builds the server and IP lists, then either runs the requested report and closes,
 * or checks for updates and shows the window. The "My IPs" query passes the checked servers and
 * loaded IPs to a DNSBLWorker, whose callbacks fill lvwIPs and the per-server statistics. "My Mail
 * Servers" queries run through an MMSWorker that the 500 ms timer restarts each requery period.
 * Row i of lvwServers, entry i of m_ServerInfoCollection and lvwIPs column i + IPBASE_COLUMN_COUNT
 * all describe the same server, and every add, delete or rename keeps them aligned.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Threading;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using CrystalDecisions.Shared;
using CrystalDecisions.CrystalReports.Engine;
using CMS.Controls;
using CMS.Utils;

namespace DNSBLTracker
{
	/// <summary>
	/// Main window of the DNS blacklist monitoring tool.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Main finds an already running instance by looking for a window with this title or the
		/// PRO one, so SetFeatures must set the window text to exactly one of these two strings.
		/// </summary>
		public const string BLM_TITLE = "BL-Monitor: DNS Blacklist Monitoring Tool";
		public const string BLM_TITLE_PRO= "BL-Monitor PRO: DNS Blacklist Monitoring Tool";
        /// <summary>
        /// ServerInfo.ParseTiming reads a lookup time this long or longer as a timeout.
        /// </summary>
        public const long BLM_CONSIDER_AS_TIMEOUT = 8000;
		/// <summary>
		/// Placeholder name given to a server added from the DNSBL menu or the Insert key.
		/// ItemCheck and AfterLabelEdit refuse to treat any name starting with it as a real server,
		/// and ChooseUniqueServerName makes it unique as NEW-SERVER, NEW-SERVER-2, NEW-SERVER-3 and
		/// so on.
		/// </summary>
		public const string BLM_DEFAULT_NEWSERVERNAME = "NEW-SERVER";
		public const string BLM_MSGBOX_TITLE = "BL-Monitor";
		/// <summary>
		/// ReadIPFile warns when the IP file's last write time is more than this many days before
		/// now; for example, a file written 8 days ago triggers the warning and one written 6 days
		/// ago does not.
		/// </summary>
		public const double BLM_OLDIPS_DAYSTHRESHOLD = 7;

		/// <summary>
		/// Status codes returned by ExecuteCmdLineArgs and the Execute_ methods. Zero means
		/// success, and each negative value names one kind of failure in a command-line run.
		/// </summary>
		public const int BLMSTAT_SUCCESS = 0;
		public const int BLMSTAT_ERROR = -1;
		public const int BLMSTAT_NO_EMAIL = -2;
		public const int BLMSTAT_IPFILE_NOTSPECIFIED = -3;

		/// <summary>
		/// Upper bound on DNSBL rows. AddServerItem and AddNewServer check it against
		/// m_ServerInfoCollection.Count, not against the list view.
		/// </summary>
		public const int MAX_SERVER_ITEMS = 7;
		public const int MAX_IP_ITEMS = 500;

		/// <summary>
		/// lvwIPs starts with two fixed columns, "#" and "IP Address", so the server at row i of
		/// lvwServers owns column and sub-item i + 2 in every IP row. The last column after the
		/// servers holds the last lookup information.
		/// </summary>
		public const int IPBASE_COLUMN_COUNT = 2;
		/// <summary>
		/// Interval of mainTimer in milliseconds. TicksInSecond and TicksInMinute compute
		/// 1000/TIMER_INTERVAL with integer division, so 500 gives exactly 2 ticks per second. A
		/// value that does not divide 1000 evenly would skew every schedule derived from the tick
		/// count.
		/// </summary>
		public const int TIMER_INTERVAL = 500;

		/// <summary>
		/// Positions among the seven statistics columns of lvwServers. The list-view sub-item index
		/// is always one more, because sub-item 0 holds the server name; so SVRCOL_RANK is sub-item
		/// 1, matching entry 1 ("Rank") of m_ServerColInfo.
		/// </summary>
		public const int SVRCOL_RANK			= 0;
		public const int SVRCOL_FOUNDCOUNT		= 1;
		public const int SVRCOL_NOTFOUNDCOUNT	= 2;
		public const int SVRCOL_PCTFOUND		= 3;
		public const int SVRCOL_AVGRESPONSE		= 4;
		public const int SVRCOL_NORESPONSECOUNT	= 5;
		public const int SVRCOL_PCTRESPONSE		= 6;

		/// <summary>
		/// Command-line-argument information
		/// </summary>
		public static BLMCmdLineArgs g_CmdLineArgs;
		/// <summary>
		/// Filled by GetFromWebsite in frmMain_Load. Besides the newest version, it supplies the ad
		/// URL and refresh period used by the timer, and the announcement list read by
		/// CheckForAnnouncements.
		/// </summary>
		public CMSVersionInfo m_LatestVersion;
		/// <summary>
		/// Loaded by ReadSettings in the constructor and saved by WriteSettings on close when
		/// m_bChanged is set. The settings dialogs receive it by reference and edit it in place.
		/// </summary>
		public BLMSettings m_Settings;
		/// <summary>
		/// Built from m_Settings inside ReadSettings. Every limit (IP count, DNSBL count, splash
		/// sleeps) and every feature flag checked in this class goes through it, so nothing may use
		/// it before ReadSettings has run.
		/// </summary>
		public FeatureSet m_FSet;
		/// <summary>
		/// GetConfigPath overwrites this with BLMonitor_&lt;name&gt;.XML when a configuration name
		/// was given on the command line. UpdateStatusPanels shows whatever value it holds.
		/// </summary>
		public string m_sConfigName = "BLMonitor.XML";
		public string m_sConfigPath = "";

		/// <summary>
		/// Modal-less progress dialog. ShowStatusDlg suppresses it in export or mail runs, while
		/// HideStatusDlg always hides it.
		/// </summary>
		StatusDlg m_StsDlg;
		/// <summary>
		/// Folder holding the settings, the master DNSBL list, the error log and the default ad. It
		/// starts as the current directory and is replaced by the cleaned /start directory when one
		/// is given.
		/// </summary>
		public static string g_sDataPath = "";
		public static string g_sDirFromCmdLine = "";

		/// <summary>
		/// Makes frmMain_Layout close the splash screen only on the first layout pass.
		/// </summary>
		bool m_bLayoutCalled = false;

		/// <summary>
		/// Dirty flag for the settings. Server list edits, check changes, export paths,
		/// announcement state and the settings dialog set it, and frmMain_Closing writes the XML
		/// only when it is true.
		/// </summary>
		public bool m_bChanged = false;
		/// <summary>
		/// Raised by AddNewServer while a server row is being created, so that lvwServers_ItemCheck
		/// skips graying IP columns and warning about the placeholder name. ActivateServerItem
		/// lowers it again.
		/// </summary>
		public bool m_bAddingServer = false;
		/// <summary>
		/// Set by frmMain_Closing before it cancels a running worker. UpdateStatusPanels, the
		/// timer, the draw handler and the query callbacks return early while it is set, so late
		/// callbacks do not touch controls being torn down.
		/// </summary>
		public bool m_bClosing = false;
		/// <summary>
		/// When false, checking a placeholder-named server gives no warning. AddNewServer lowers it
		/// while it adds the row and raises it again afterwards.
		/// </summary>
		public bool m_bGiveNewServerMsg = true;

		//member variables related to SQL
		DataSet	m_DS;
		/// <summary>
		/// SQL Server connection used by QueryIPsFromSql. InitializeConnection replaces it whenever
		/// the settings change.
		/// </summary>
		SqlConnection m_scnPraetorLog;

		//member variables related to IPs
		public ColumnInfo[] m_ServerColInfo;

		/// <summary>
		/// Per-server statistics and per-IP results, indexed exactly like the rows of lvwServers.
		/// It also holds the list of loaded IPs (m_IPAddrColl) and the last lookup text for each
		/// IP.
		/// </summary>
		public ServerInfoCollection m_ServerInfoCollection;
		public bool m_bEmailSummary = false;
		public string m_sEmailAddr = "";

		/// <summary>
		/// Non-null exactly while a My IPs query runs. StartMIP creates it and ClearDNSBLWorker
		/// nulls it from each completion handler. Menus, key handlers and label editing test it to
		/// refuse server list changes during a query.
		/// </summary>
		DNSBLWorker m_DNSBLWorker = null;
		public QueryStats m_QryStats;

		/// <summary>
		/// Number of IPs from the last load, whether from a file, SQL or an SMTP log.
		/// menuFile_Popup needs it above zero before enabling export and print.
		/// </summary>
		public int m_iIPCount;
		/// <summary>
		/// Index of the last IP row reported through Query_UpdIPItem. Query_Done passes it plus one
		/// to QryStats.Stop as the number of IPs processed.
		/// </summary>
		public int m_iCurrentIPIndex = 0;
		public int  m_iFlash = 0;

		//member variables associated with My Mail Servers
		public ColumnInfo[] m_MyServerBLColInfo;

		public ColumnInfo[] m_MyServerStatusColInfo;

		/// <summary>
		/// Non-null only while a My Mail Servers pass runs. The timer starts a new pass only when
		/// it is null, and ClearMMSWorker nulls it from the completion handlers.
		/// </summary>
		public MMSWorker m_MMSWorker		= null;
		public QueryStats m_MMSQryStats;

		/// <summary>
		/// Point of traversal (DNSBL index, mail server index) of the last MMS result. StartMMS
		/// hands these to a new worker so a pass stopped by the settings dialog can resume.
		/// ResetMMSWorker zeroes them for a fresh pass.
		/// </summary>
		public int m_iMMS_CurrDNSIndex = 0;
		public int m_iMMS_CurrIPIndex = 0;

		/// <summary>
		/// True while a settings dialog is open. It stops the timer from starting a scheduled My
		/// Mail Servers pass behind the dialog.
		/// </summary>
		public bool m_bInSettingsDlg = false;

		/// <summary>
		/// Bit flags telling mainTimer_Tick what to do: flash the window, start a scheduled MMS
		/// pass, or refresh the ad. They are always changed under lock(this) through
		/// SetTimerActions, AddTimerActions and DelTimerActions.
		/// </summary>
		public TimerActions m_TimerActions = TimerActions.TMRACT_NONE;
		/// <summary>
		/// Count of timer ticks since start-up. The MMS schedule and the ad refresh fire when it is
		/// an exact multiple of their period in ticks, and LogNextMMSStartTime projects the next
		/// start from it.
		/// </summary>
		public long m_lTickCount = 0;

		/// <summary>
		/// Set when the user opened an announcement at start-up. The browsers then show the local
		/// default ad first, and RefreshAds switches them to the real ad URL on a tick divisible by
		/// 3.
		/// </summary>
		public bool m_bStartUpDefaultAd = false;

		//member variables to determine blacklist combinations
		public BCWorker m_BCWorker = null;
		/// <summary>
		/// Best DNSBL combinations computed by the BCWorker after a My IPs query. They feed the
		/// best-combination report and its mailed PDF.
		/// </summary>
		public StringCollection m_sBestComboColl;

		//member variables for tracking how long the application ran
		DateTime m_dtAppStart;
		/// <summary>
		/// Start and end of the run. They are sent by WebPostAdWdwDurationInfo, and
		/// HandleSponsorDuration may reset the start time.
		/// </summary>
		DateTime m_dtAppEnd;

		/// <summary>
		/// Counters that AnalyzeSmtpLogLine updates for each log line it is given. ReadSmtpLogFile
		/// zeroes them before processing and returns the loaded count.
		/// </summary>
		public int m_iSmtpLogEntries;
		public int m_iSmtpLogEntriesDuplicated;

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.StatusBar stsBar;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.MenuItem menuQuery;
		private System.Windows.Forms.MenuItem menuFileExit;
		private System.Windows.Forms.MenuItem menuTest;
		private System.Windows.Forms.MenuItem menuTestQueryIPs;
		private System.Windows.Forms.StatusBarPanel stsPanelGeneral;
		private System.Windows.Forms.StatusBarPanel stsPanelServer;
		private System.Windows.Forms.StatusBarPanel stsPanelCfgName;
		private System.Windows.Forms.MenuItem menuDNSBL;
		private System.Windows.Forms.MenuItem menuDNSBLCheckAll;
		private System.Windows.Forms.MenuItem menuDNSBLUncheckAll;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuItem menuQueryStop;
		private System.Windows.Forms.MenuItem menuQueryStart;
		private System.Windows.Forms.MenuItem menuFileLoadIPFromSql;
		private System.Windows.Forms.MenuItem menuHelp;
		private System.Windows.Forms.MenuItem menuHelpAbout;
		private System.Windows.Forms.MenuItem menuHelpHowTo;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuHelpHome;
		private System.Windows.Forms.MenuItem menuHelpLicense;
		private System.Windows.Forms.MenuItem menuHelpCheckForUpdates;
		private System.Windows.Forms.MenuItem menuHelpSubmitComments;
		private System.Windows.Forms.MenuItem menuDNSBLAdd;
		private System.Windows.Forms.MenuItem menuDNSBLDelete;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuTestWriteSvrStats;
		private System.Windows.Forms.ToolBar tbarMain;
		private MenuItem menuFilePrintSummary;
		private System.Windows.Forms.PrintPreviewDialog dlgPrintPreview;
		private MenuItem menuFileExportIPStats;
		private MenuItem menuItem4;
		private MenuItem menuItem6;
		private MenuItem menuFileExportDNSBLStats;
		private System.Windows.Forms.MenuItem menuTestExport;
		private System.Windows.Forms.TabControl tabMain;
		private System.Windows.Forms.TabPage pgMyIPs;
		private TabPage pgMyServers;
		private System.Windows.Forms.ToolBar tbarMyIPs;
		private System.Windows.Forms.Panel pnlMyIPs;
		private Splitter splitterMyIPs;
		private System.Windows.Forms.ImageList imglistMyIPs;
		private System.Windows.Forms.ToolBarButton tbtnQueryStart;
		private System.Windows.Forms.ToolBarButton tbtnQueryStop;
		private System.Windows.Forms.ToolBar tbarMyServers;
		private System.Windows.Forms.MenuItem menuTestSettings;
		private System.Windows.Forms.MenuItem menuFileSettings;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.Timer mainTimer;
		private System.Windows.Forms.Panel pnlTopHalfBase;
		private PrintableListView lvwServers;
		private Panel pnlIEBase;
		private PrintableListView lvwIPs;
		private Panel pnlMyMailServersTopHalfBase;
		private Panel pnlMyMailServersIEBase;
		private Splitter splitterMyMailServers;
		private Panel pnlMyMailServersCurrentStsBase;
		private Label lblMyServerSts;
		private PrintableListView lvwMyServerSts;
		private Label lblBlacklistedSvrs;
		private PrintableListView lvwBlacklistedSvrs;
		private WebBrowserEx webMyIPs;
		private WebBrowserEx webMyMailServers;
		private MenuItem menuTestBC;
		private ToolBarButton tbtnPreviewBestComboRpt;
		private ToolBarButton tbtnPreviewMatrixRpt;
		private MenuItem menuFileLoadIPFromSmtpLog;
		private ToolBarButton tbtnPreviewMMSSummaryRpt;
		private AnimatedStatusBarPanel stsPanelAnimation;
		private ImageList imglistStsAnimation;
		private ToolBarButton tbtnMMSQueryStart;
		private ToolBarButton tbtnMMSQueryStop;
		private MenuItem menuUpgrade;
		private MenuItem menuRegister;
		private MenuItem menuHelpViewSponsors;
		private MenuItem menuChkForUpdatesSeparator;
		private MenuItem menuHelpSupport;
		private MenuItem menuSupportSeparator;
		private MenuItem menuRegisterSeparator;
		private ToolBarButton tbtnMIPSettings;
		private ToolBarButton tbtnMIPSeparator1;
		private ToolBarButton tbtnMIPSeparator2;
		private ToolBarButton tbtnMMSSeparator1;
		private ToolBarButton tbtnMMSSeparator2;
		private ToolBarButton tbtnMMSSettings;
		private MenuItem menuFileOpenIP;

		
		/// <summary>
		/// The APIs below are here temporarily for flashing the app in the taskbar
		/// </summary>
		[DllImport("user32.dll")]
		static extern IntPtr SetCapture(IntPtr hWnd);
		[DllImport("user32.dll")]
		static extern int ReleaseCapture();
		/// <summary>
		/// The timer calls this with bInvert 1 to toggle the window's caption and taskbar button on
		/// each tick while TMRACT_FLASHWINDOW is set. TurnOffFlashWindow calls it with 0 to return
		/// them to normal.
		/// </summary>
		[DllImport("user32.DLL")]
		public static extern int FlashWindow(int hWnd, int bInvert);


		/// <summary>
		/// Order matters here. Controls exist only after InitializeComponent; ReadSettings must
		/// precede InitializeConnection, which reads the connection string it builds; and
		/// UpdateStatusPanels reads m_Settings. A failure while reading settings is shown as an
		/// error and construction continues.
		/// </summary>
		public frmMain()
		{
			m_bStartUpDefaultAd = false;

			// Start and end begin equal, so a duration posted before close reports zero length.
			m_dtAppStart = DateTime.Now;
			m_dtAppEnd = m_dtAppStart;

			// Each status message gets a short pause so the splash screen has time to paint it.
			SplashScreen.SetStatus("Initializing...");
			Thread.Sleep(100);

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.Text = BLM_TITLE;

			splitterMyIPs.Visible = false;
			splitterMyMailServers.Visible = false;

			//IMPORTANT: Official version of Animated status bar panel shipped with VS2003 has BUG that throws exceptions
			//when property 'ImageList' is set via GUI in the forms interface
			stsPanelAnimation.Delay = 500;
			stsPanelAnimation.ImageList = imglistStsAnimation;

			m_LatestVersion = new CMSVersionInfo();

			// One entry per lvwServers column: header, the text shown when the row is active and
			// empty, width and alignment. Entry 0 is the server name, and entries 1 to 7 line up
			// with SVRCOL_ + 1.
			m_ServerColInfo = new ColumnInfo[] 
											  {
												 new ColumnInfo("DNSBL Server", "", 170, HorizontalAlignment.Left),
												 new ColumnInfo("Rank", "-", 70, HorizontalAlignment.Center),
												 new ColumnInfo("Blacklisted", "0", 70, HorizontalAlignment.Right),
												 new ColumnInfo("Unlisted", "0", 70, HorizontalAlignment.Right),
												 new ColumnInfo("% Blacklisted", "0", 75, HorizontalAlignment.Right),
												 new ColumnInfo("Avg Response", "0ms", 90, HorizontalAlignment.Right),
												 new ColumnInfo("No Response", "0", 80, HorizontalAlignment.Right),
												 new ColumnInfo("% Responded", "0%", 80, HorizontalAlignment.Right)};

			// The timer is enabled here, but it only ticks once the message loop runs.
			// frmMain_Load enables it again at its end.
			mainTimer.Interval = TIMER_INTERVAL;
			mainTimer.Enabled = true;
			m_iIPCount = 0;
			m_QryStats = new QueryStats();
			m_DS = new DataSet();

			m_DNSBLWorker = null;
			m_ServerInfoCollection = new ServerInfoCollection();

			//initialize dialogs
			m_StsDlg = new StatusDlg(this, "Querying server...");

			// Default data folder; it is replaced below when a start directory came from the
			// command line.
			g_sDataPath = Directory.GetCurrentDirectory();

			// At start-up the timer may start the My Mail Servers pass on schedule and refresh
			// ads. SetFeatures later drops the ad flag when the feature set hides ads.
			m_TimerActions = TimerActions.TMRACT_CHKMMS_START | TimerActions.TMRACT_AD_REFRESH;
			m_lTickCount = 0;

			m_MyServerBLColInfo = new ColumnInfo[] 
											  {
												  new ColumnInfo("Date/Time", "", 125, HorizontalAlignment.Left),
												  new ColumnInfo("Blacklisted", "-", 600, HorizontalAlignment.Left)};

			m_MyServerStatusColInfo = new ColumnInfo[] 
											  {
												  new ColumnInfo("Date/Time", "", 125, HorizontalAlignment.Left),
												  new ColumnInfo("Status", "-", 600, HorizontalAlignment.Left)};


			m_MMSWorker = null;
			m_MMSQryStats = new QueryStats();

			m_iMMS_CurrDNSIndex = 0;
			m_iMMS_CurrIPIndex = 0;

			m_bInSettingsDlg = false;

			tbtnQueryStart.Enabled = false;
			tbtnQueryStop.Enabled = false;

			m_sBestComboColl = new StringCollection();
			m_iSmtpLogEntries = 0;
			m_iSmtpLogEntriesDuplicated = 0;

			try
			{
				// Main already changed to this directory. It is applied again so g_sDataPath and
				// the current directory agree before the configuration is read relative to them.
				if (g_sDirFromCmdLine != "")
				{
					g_sDataPath = CleanPath(g_sDirFromCmdLine);
					Directory.SetCurrentDirectory(g_sDataPath);
				}

				//read in settings
				SplashScreen.SetStatus("Reading configuration...");
				Thread.Sleep(100);

				m_Settings = new BLMSettings();
				ReadSettings();
			}
			catch(Exception e)
			{
				GiveErrorMsg(e.Message);
			}

			// Needs m_Settings.m_ConnSettings.m_sConnectionString, which ReadSettings builds.
			InitializeConnection();

			UpdateStatusPanels("");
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

		/// <summary>
		/// Creates a new SqlConnection from the current settings each time it is called, including
		/// from HandleChangeInSettings. The connection is only opened later by the data adapter in
		/// QueryIPsFromSql. A malformed connection string raises ArgumentException from the
		/// ConnectionString setter and is reported as such.
		/// </summary>
		public void InitializeConnection()
		{
			try 
			{ 
				//create the database connection
				m_scnPraetorLog = new SqlConnection();
				m_scnPraetorLog.ConnectionString = m_Settings.m_ConnSettings.m_sConnectionString;
			} 
			catch(ArgumentException)
			{ 
				GiveErrorMsg("Badly formed connection string\nPlease check BL-Monitor settings for SQL server access.");
			} 
			catch(Exception e)
			{
				GiveErrorMsg(e.Message); 
			}

			//use this method to receive PRINT statement messages from the SQL Server
			m_scnPraetorLog.InfoMessage += new SqlInfoMessageEventHandler(sqlConnection1_InfoMessage);		}

		private void sqlConnection1_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			string sMsg = e.Message;
			GiveInfoMsg(sMsg);
		}

		/// <summary>
		/// Strips any trailing backslashes and double quotes from a command-line path. For example,
		/// C:\BLM\" (a quoted path ending in a backslash) becomes C:\BLM. Other characters, and
		/// quotes at the start, are left alone.
		/// </summary>
		public static string CleanPath(string sPath)
		{
			string sCleanPath = sPath.TrimEnd("\\\"".ToCharArray());
			return sCleanPath;
		}

		/// <summary>
		/// With no configuration name on the command line the path is &lt;data&gt;\BLMonitor.XML. A
		/// name such as "lab" gives &lt;data&gt;\BLMonitor_lab.XML and also stores
		/// BLMonitor_lab.XML in m_sConfigName for the status bar.
		/// </summary>
		public string GetConfigPath()
		{
			string sCfgPath = "";

			if (g_CmdLineArgs.m_sCfgName == "")
			{
				sCfgPath = String.Format("{0}\\{1}", g_sDataPath, m_sConfigName);
			}
			else
			{
				m_sConfigName = String.Format("BLMonitor_{0}.XML", g_CmdLineArgs.m_sCfgName);
				sCfgPath = String.Format("{0}\\{1}", g_sDataPath, m_sConfigName);
			}
			
			return sCfgPath;
		}

		/// <summary>
		/// Reloads the master DNSBL list used by My Mail Servers, either from MasterDNSBL.txt in
		/// the data folder or from a user-chosen file, reading no more entries than the feature
		/// limit allows. The collection is cleared first, so a missing or empty path leaves it
		/// empty and the method returns 0. StartMMS then refuses to run.
		/// </summary>
		public int ReadMasterDNSBLCollection()
		{
			int iRead = 0;

			//re-read in the master DNSBL list
			int iCountLimit = 0;
			string sMyMasterDNSBLPath = "";
			
			m_Settings.m_MasterDNSBLColl.Clear();
			if (m_Settings.m_bMMSUseCMSMasterList)
			{
				sMyMasterDNSBLPath = string.Format("{0}\\MasterDNSBL.txt", g_sDataPath);
			}
			else
			{
				sMyMasterDNSBLPath = m_Settings.m_sMMSMyMasterDNSBLPath;
			}

			if ((sMyMasterDNSBLPath != null) && (sMyMasterDNSBLPath != "") && File.Exists(sMyMasterDNSBLPath))
			{
				iCountLimit = m_FSet.Limit(BLMFeature.FS_MAXMMS_DNSBLS);
				iRead = m_Settings.m_MasterDNSBLColl.ReadFromFile(sMyMasterDNSBLPath, iCountLimit);
			}

			return iRead;
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileOpenIP = new System.Windows.Forms.MenuItem();
			this.menuFileLoadIPFromSql = new System.Windows.Forms.MenuItem();
			this.menuFileLoadIPFromSmtpLog = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.menuFileExportDNSBLStats = new System.Windows.Forms.MenuItem();
			this.menuFileExportIPStats = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.menuFilePrintSummary = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.menuFileSettings = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuFileExit = new System.Windows.Forms.MenuItem();
			this.menuDNSBL = new System.Windows.Forms.MenuItem();
			this.menuDNSBLAdd = new System.Windows.Forms.MenuItem();
			this.menuDNSBLDelete = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.menuDNSBLCheckAll = new System.Windows.Forms.MenuItem();
			this.menuDNSBLUncheckAll = new System.Windows.Forms.MenuItem();
			this.menuQuery = new System.Windows.Forms.MenuItem();
			this.menuQueryStart = new System.Windows.Forms.MenuItem();
			this.menuQueryStop = new System.Windows.Forms.MenuItem();
			this.menuTest = new System.Windows.Forms.MenuItem();
			this.menuTestQueryIPs = new System.Windows.Forms.MenuItem();
			this.menuTestWriteSvrStats = new System.Windows.Forms.MenuItem();
			this.menuTestExport = new System.Windows.Forms.MenuItem();
			this.menuTestSettings = new System.Windows.Forms.MenuItem();
			this.menuTestBC = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuHelpHowTo = new System.Windows.Forms.MenuItem();
			this.menuHelpHome = new System.Windows.Forms.MenuItem();
			this.menuRegisterSeparator = new System.Windows.Forms.MenuItem();
			this.menuRegister = new System.Windows.Forms.MenuItem();
			this.menuUpgrade = new System.Windows.Forms.MenuItem();
			this.menuSupportSeparator = new System.Windows.Forms.MenuItem();
			this.menuHelpSupport = new System.Windows.Forms.MenuItem();
			this.menuChkForUpdatesSeparator = new System.Windows.Forms.MenuItem();
			this.menuHelpCheckForUpdates = new System.Windows.Forms.MenuItem();
			this.menuHelpLicense = new System.Windows.Forms.MenuItem();
			this.menuHelpViewSponsors = new System.Windows.Forms.MenuItem();
			this.menuHelpSubmitComments = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuHelpAbout = new System.Windows.Forms.MenuItem();
			this.stsBar = new System.Windows.Forms.StatusBar();
			this.stsPanelGeneral = new System.Windows.Forms.StatusBarPanel();
			this.stsPanelCfgName = new System.Windows.Forms.StatusBarPanel();
			this.stsPanelServer = new System.Windows.Forms.StatusBarPanel();
			this.stsPanelAnimation = new CMS.Controls.AnimatedStatusBarPanel();
			this.tbarMain = new System.Windows.Forms.ToolBar();
			this.dlgPrintPreview = new System.Windows.Forms.PrintPreviewDialog();
			this.tabMain = new System.Windows.Forms.TabControl();
			this.pgMyIPs = new System.Windows.Forms.TabPage();
			this.pnlMyIPs = new System.Windows.Forms.Panel();
			this.lvwIPs = new CMS.Controls.PrintableListView();
			this.splitterMyIPs = new System.Windows.Forms.Splitter();
			this.pnlTopHalfBase = new System.Windows.Forms.Panel();
			this.lvwServers = new CMS.Controls.PrintableListView();
			this.pnlIEBase = new System.Windows.Forms.Panel();
			this.webMyIPs = new CMS.Controls.WebBrowserEx();
			this.tbarMyIPs = new System.Windows.Forms.ToolBar();
			this.tbtnQueryStart = new System.Windows.Forms.ToolBarButton();
			this.tbtnQueryStop = new System.Windows.Forms.ToolBarButton();
			this.tbtnMIPSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbtnPreviewBestComboRpt = new System.Windows.Forms.ToolBarButton();
			this.tbtnPreviewMatrixRpt = new System.Windows.Forms.ToolBarButton();
			this.tbtnMIPSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbtnMIPSettings = new System.Windows.Forms.ToolBarButton();
			this.imglistMyIPs = new System.Windows.Forms.ImageList(this.components);
			this.pgMyServers = new System.Windows.Forms.TabPage();
			this.pnlMyMailServersCurrentStsBase = new System.Windows.Forms.Panel();
			this.lvwMyServerSts = new CMS.Controls.PrintableListView();
			this.lblMyServerSts = new System.Windows.Forms.Label();
			this.splitterMyMailServers = new System.Windows.Forms.Splitter();
			this.pnlMyMailServersTopHalfBase = new System.Windows.Forms.Panel();
			this.lvwBlacklistedSvrs = new CMS.Controls.PrintableListView();
			this.lblBlacklistedSvrs = new System.Windows.Forms.Label();
			this.pnlMyMailServersIEBase = new System.Windows.Forms.Panel();
			this.webMyMailServers = new CMS.Controls.WebBrowserEx();
			this.tbarMyServers = new System.Windows.Forms.ToolBar();
			this.tbtnMMSQueryStart = new System.Windows.Forms.ToolBarButton();
			this.tbtnMMSQueryStop = new System.Windows.Forms.ToolBarButton();
			this.tbtnMMSSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.tbtnPreviewMMSSummaryRpt = new System.Windows.Forms.ToolBarButton();
			this.tbtnMMSSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.tbtnMMSSettings = new System.Windows.Forms.ToolBarButton();
			this.mainTimer = new System.Windows.Forms.Timer(this.components);
			this.imglistStsAnimation = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this.stsPanelGeneral)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stsPanelCfgName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stsPanelServer)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.stsPanelAnimation)).BeginInit();
			this.tabMain.SuspendLayout();
			this.pgMyIPs.SuspendLayout();
			this.pnlMyIPs.SuspendLayout();
			this.pnlTopHalfBase.SuspendLayout();
			this.pnlIEBase.SuspendLayout();
			this.pgMyServers.SuspendLayout();
			this.pnlMyMailServersCurrentStsBase.SuspendLayout();
			this.pnlMyMailServersTopHalfBase.SuspendLayout();
			this.pnlMyMailServersIEBase.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFile,
            this.menuDNSBL,
            this.menuQuery,
            this.menuTest,
            this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuFileOpenIP,
            this.menuFileLoadIPFromSql,
            this.menuFileLoadIPFromSmtpLog,
            this.menuItem4,
            this.menuFileExportDNSBLStats,
            this.menuFileExportIPStats,
            this.menuItem6,
            this.menuFilePrintSummary,
            this.menuItem9,
            this.menuFileSettings,
            this.menuItem2,
            this.menuFileExit});
			this.menuFile.Text = "&File";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuFileOpenIP
			// 
			this.menuFileOpenIP.Index = 0;
			this.menuFileOpenIP.Text = "&Open IP File...";
			this.menuFileOpenIP.Click += new System.EventHandler(this.menuFileOpenIP_Click);
			// 
			// menuFileLoadIPFromSql
			// 
			this.menuFileLoadIPFromSql.Index = 1;
			this.menuFileLoadIPFromSql.Text = "Load IP list from Vendorco Praetor...";
			this.menuFileLoadIPFromSql.Click += new System.EventHandler(this.menuFileLoadIPFromSql_Click);
			// 
			// menuFileLoadIPFromSmtpLog
			// 
			this.menuFileLoadIPFromSmtpLog.Index = 2;
			this.menuFileLoadIPFromSmtpLog.Text = "Load IP list from Exchange/IIS Web log...";
			this.menuFileLoadIPFromSmtpLog.Click += new System.EventHandler(this.menuFileLoadIPFromSmtpLog_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 3;
			this.menuItem4.Text = "-";
			// 
			// menuFileExportDNSBLStats
			// 
			this.menuFileExportDNSBLStats.Index = 4;
			this.menuFileExportDNSBLStats.Text = "Export DNSBL statistics...";
			this.menuFileExportDNSBLStats.Click += new System.EventHandler(this.menuFileExportDNSBLStats_Click);
			// 
			// menuFileExportIPStats
			// 
			this.menuFileExportIPStats.Index = 5;
			this.menuFileExportIPStats.Text = "Export IP statistics...";
			this.menuFileExportIPStats.Click += new System.EventHandler(this.menuFileExportIPStats_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 6;
			this.menuItem6.Text = "-";
			// 
			// menuFilePrintSummary
			// 
			this.menuFilePrintSummary.Index = 7;
			this.menuFilePrintSummary.Text = "Print summary...";
			this.menuFilePrintSummary.Click += new System.EventHandler(this.menuFilePrintSummary_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 8;
			this.menuItem9.Text = "-";
			// 
			// menuFileSettings
			// 
			this.menuFileSettings.Index = 9;
			this.menuFileSettings.Text = "Settings...";
			this.menuFileSettings.Click += new System.EventHandler(this.menuFileSettings_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 10;
			this.menuItem2.Text = "-";
			// 
			// menuFileExit
			// 
			this.menuFileExit.Index = 11;
			this.menuFileExit.Text = "Exit";
			this.menuFileExit.Click += new System.EventHandler(this.menuFileExit_Click);
			// 
			// menuDNSBL
			// 
			this.menuDNSBL.Index = 1;
			this.menuDNSBL.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuDNSBLAdd,
            this.menuDNSBLDelete,
            this.menuItem5,
            this.menuDNSBLCheckAll,
            this.menuDNSBLUncheckAll});
			this.menuDNSBL.Text = "&DNSBL";
			this.menuDNSBL.Popup += new System.EventHandler(this.menuDNSBL_Popup);
			// 
			// menuDNSBLAdd
			// 
			this.menuDNSBLAdd.Index = 0;
			this.menuDNSBLAdd.Shortcut = System.Windows.Forms.Shortcut.Ins;
			this.menuDNSBLAdd.Text = "Add";
			this.menuDNSBLAdd.Click += new System.EventHandler(this.menuDNSBLAdd_Click);
			// 
			// menuDNSBLDelete
			// 
			this.menuDNSBLDelete.Index = 1;
			this.menuDNSBLDelete.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.menuDNSBLDelete.Text = "Delete";
			this.menuDNSBLDelete.Click += new System.EventHandler(this.menuDNSBLDelete_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.Text = "-";
			// 
			// menuDNSBLCheckAll
			// 
			this.menuDNSBLCheckAll.Index = 3;
			this.menuDNSBLCheckAll.Text = "Check all";
			this.menuDNSBLCheckAll.Click += new System.EventHandler(this.menuDNSBLCheckAll_Click);
			// 
			// menuDNSBLUncheckAll
			// 
			this.menuDNSBLUncheckAll.Index = 4;
			this.menuDNSBLUncheckAll.Text = "Uncheck all";
			this.menuDNSBLUncheckAll.Click += new System.EventHandler(this.menuDNSBLUncheckAll_Click);
			// 
			// menuQuery
			// 
			this.menuQuery.Index = 2;
			this.menuQuery.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuQueryStart,
            this.menuQueryStop});
			this.menuQuery.Text = "&Query";
			this.menuQuery.Popup += new System.EventHandler(this.menuQuery_Popup);
			// 
			// menuQueryStart
			// 
			this.menuQueryStart.Index = 0;
			this.menuQueryStart.Text = "Start";
			this.menuQueryStart.Click += new System.EventHandler(this.menuQueryStart_Click);
			// 
			// menuQueryStop
			// 
			this.menuQueryStop.Enabled = false;
			this.menuQueryStop.Index = 1;
			this.menuQueryStop.Text = "Stop";
			this.menuQueryStop.Click += new System.EventHandler(this.menuQueryStop_Click);
			// 
			// menuTest
			// 
			this.menuTest.Index = 3;
			this.menuTest.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuTestQueryIPs,
            this.menuTestWriteSvrStats,
            this.menuTestExport,
            this.menuTestSettings,
            this.menuTestBC});
			this.menuTest.Text = "Test";
			this.menuTest.Visible = false;
			// 
			// menuTestQueryIPs
			// 
			this.menuTestQueryIPs.Index = 0;
			this.menuTestQueryIPs.Text = "Write IPs to IPLIST.TXT";
			this.menuTestQueryIPs.Click += new System.EventHandler(this.menuTestQueryIPs_Click);
			// 
			// menuTestWriteSvrStats
			// 
			this.menuTestWriteSvrStats.Index = 1;
			this.menuTestWriteSvrStats.Text = "Write Server Stats to STATS.TXT";
			this.menuTestWriteSvrStats.Click += new System.EventHandler(this.menuTestWriteSvrStats_Click);
			// 
			// menuTestExport
			// 
			this.menuTestExport.Index = 2;
			this.menuTestExport.Text = "Export";
			this.menuTestExport.Click += new System.EventHandler(this.menuTestExport_Click);
			// 
			// menuTestSettings
			// 
			this.menuTestSettings.Index = 3;
			this.menuTestSettings.Text = "Settings...";
			this.menuTestSettings.Click += new System.EventHandler(this.menuTestSettings_Click);
			// 
			// menuTestBC
			// 
			this.menuTestBC.Index = 4;
			this.menuTestBC.Text = "Best Combo report";
			this.menuTestBC.Click += new System.EventHandler(this.menuTestBC_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 4;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuHelpHowTo,
            this.menuHelpHome,
            this.menuRegisterSeparator,
            this.menuRegister,
            this.menuUpgrade,
            this.menuSupportSeparator,
            this.menuHelpSupport,
            this.menuChkForUpdatesSeparator,
            this.menuHelpCheckForUpdates,
            this.menuHelpLicense,
            this.menuHelpViewSponsors,
            this.menuHelpSubmitComments,
            this.menuItem1,
            this.menuHelpAbout});
			this.menuHelp.Text = "&Help";
			this.menuHelp.Popup += new System.EventHandler(this.menuHelp_Popup);
			// 
			// menuHelpHowTo
			// 
			this.menuHelpHowTo.Index = 0;
			this.menuHelpHowTo.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.menuHelpHowTo.Text = "How to...";
			this.menuHelpHowTo.Click += new System.EventHandler(this.menuHelpHowTo_Click);
			// 
			// menuHelpHome
			// 
			this.menuHelpHome.Index = 1;
			this.menuHelpHome.Text = "BL-Monitor website...";
			this.menuHelpHome.Click += new System.EventHandler(this.menuHelpHome_Click);
			// 
			// menuRegisterSeparator
			// 
			this.menuRegisterSeparator.Index = 2;
			this.menuRegisterSeparator.Text = "-";
			// 
			// menuRegister
			// 
			this.menuRegister.Index = 3;
			this.menuRegister.Text = "Register...";
			this.menuRegister.Click += new System.EventHandler(this.menuRegister_Click);
			// 
			// menuUpgrade
			// 
			this.menuUpgrade.Index = 4;
			this.menuUpgrade.Text = "Upgrade...";
			this.menuUpgrade.Click += new System.EventHandler(this.menuUpgrade_Click);
			// 
			// menuSupportSeparator
			// 
			this.menuSupportSeparator.Index = 5;
			this.menuSupportSeparator.Text = "-";
			// 
			// menuHelpSupport
			// 
			this.menuHelpSupport.Index = 6;
			this.menuHelpSupport.Text = "Contact Vendorco Support...";
			this.menuHelpSupport.Click += new System.EventHandler(this.menuHelpSupport_Click);
			// 
			// menuChkForUpdatesSeparator
			// 
			this.menuChkForUpdatesSeparator.Index = 7;
			this.menuChkForUpdatesSeparator.Text = "-";
			// 
			// menuHelpCheckForUpdates
			// 
			this.menuHelpCheckForUpdates.Index = 8;
			this.menuHelpCheckForUpdates.Text = "Check for updates...";
			this.menuHelpCheckForUpdates.Click += new System.EventHandler(this.menuHelpCheckForUpdates_Click);
			// 
			// menuHelpLicense
			// 
			this.menuHelpLicense.Index = 9;
			this.menuHelpLicense.Text = "View license...";
			this.menuHelpLicense.Click += new System.EventHandler(this.menuHelpLicense_Click);
			// 
			// menuHelpViewSponsors
			// 
			this.menuHelpViewSponsors.Index = 10;
			this.menuHelpViewSponsors.Text = "View sponsors...";
			this.menuHelpViewSponsors.Click += new System.EventHandler(this.menuHelpViewSponsors_Click);
			// 
			// menuHelpSubmitComments
			// 
			this.menuHelpSubmitComments.Index = 11;
			this.menuHelpSubmitComments.Text = "Submit comments...";
			this.menuHelpSubmitComments.Click += new System.EventHandler(this.menuHelpSubmitComments_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 12;
			this.menuItem1.Text = "-";
			// 
			// menuHelpAbout
			// 
			this.menuHelpAbout.Index = 13;
			this.menuHelpAbout.Text = "About...";
			this.menuHelpAbout.Click += new System.EventHandler(this.menuHelpAbout_Click);
			// 
			// stsBar
			// 
			this.stsBar.Location = new System.Drawing.Point(0, 443);
			this.stsBar.Name = "stsBar";
			this.stsBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.stsPanelGeneral,
            this.stsPanelCfgName,
            this.stsPanelServer,
            this.stsPanelAnimation});
			this.stsBar.ShowPanels = true;
			this.stsBar.Size = new System.Drawing.Size(827, 22);
			this.stsBar.TabIndex = 0;
			this.stsBar.Text = "stsBar";
			this.stsBar.DrawItem += new System.Windows.Forms.StatusBarDrawItemEventHandler(this.stsBar_DrawItem);
			// 
			// stsPanelGeneral
			// 
			this.stsPanelGeneral.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.stsPanelGeneral.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this.stsPanelGeneral.Text = "General";
			this.stsPanelGeneral.Width = 631;
			// 
			// stsPanelCfgName
			// 
			this.stsPanelCfgName.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.stsPanelCfgName.Icon = ((System.Drawing.Icon)(resources.GetObject("stsPanelCfgName.Icon")));
			this.stsPanelCfgName.Text = "Cfgname";
			this.stsPanelCfgName.Width = 81;
			// 
			// stsPanelServer
			// 
			this.stsPanelServer.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.stsPanelServer.Icon = ((System.Drawing.Icon)(resources.GetObject("stsPanelServer.Icon")));
			this.stsPanelServer.Text = "Server";
			this.stsPanelServer.Width = 69;
			// 
			// stsPanelAnimation
			// 
			this.stsPanelAnimation.Delay = 50;
			this.stsPanelAnimation.FirstFrame = 0;
			this.stsPanelAnimation.ImageList = null;
			this.stsPanelAnimation.LastFrame = 0;
			this.stsPanelAnimation.LoopCount = 0;
			this.stsPanelAnimation.MinWidth = 30;
			this.stsPanelAnimation.Pause = 0;
			this.stsPanelAnimation.Style = System.Windows.Forms.StatusBarPanelStyle.OwnerDraw;
			this.stsPanelAnimation.Width = 30;
			// 
			// tbarMain
			// 
			this.tbarMain.DropDownArrows = true;
			this.tbarMain.Location = new System.Drawing.Point(0, 0);
			this.tbarMain.Name = "tbarMain";
			this.tbarMain.ShowToolTips = true;
			this.tbarMain.Size = new System.Drawing.Size(827, 42);
			this.tbarMain.TabIndex = 1;
			this.tbarMain.Visible = false;
			// 
			// dlgPrintPreview
			// 
			this.dlgPrintPreview.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.dlgPrintPreview.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.dlgPrintPreview.ClientSize = new System.Drawing.Size(400, 300);
			this.dlgPrintPreview.Enabled = true;
			this.dlgPrintPreview.Icon = ((System.Drawing.Icon)(resources.GetObject("dlgPrintPreview.Icon")));
			this.dlgPrintPreview.Location = new System.Drawing.Point(120, 17);
			this.dlgPrintPreview.MinimumSize = new System.Drawing.Size(375, 250);
			this.dlgPrintPreview.Name = "dlgPrintPreview";
			this.dlgPrintPreview.TransparencyKey = System.Drawing.Color.Empty;
			this.dlgPrintPreview.Visible = false;
			// 
			// tabMain
			// 
			this.tabMain.Controls.Add(this.pgMyIPs);
			this.tabMain.Controls.Add(this.pgMyServers);
			this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabMain.Location = new System.Drawing.Point(0, 42);
			this.tabMain.Name = "tabMain";
			this.tabMain.Padding = new System.Drawing.Point(36, 3);
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new System.Drawing.Size(827, 401);
			this.tabMain.TabIndex = 2;
			this.tabMain.SelectedIndexChanged += new System.EventHandler(this.tabMain_SelectedIndexChanged);
			// 
			// pgMyIPs
			// 
			this.pgMyIPs.Controls.Add(this.pnlMyIPs);
			this.pgMyIPs.Controls.Add(this.tbarMyIPs);
			this.pgMyIPs.Location = new System.Drawing.Point(4, 22);
			this.pgMyIPs.Name = "pgMyIPs";
			this.pgMyIPs.Size = new System.Drawing.Size(819, 375);
			this.pgMyIPs.TabIndex = 0;
			this.pgMyIPs.Text = "My IPs";
			// 
			// pnlMyIPs
			// 
			this.pnlMyIPs.Controls.Add(this.lvwIPs);
			this.pnlMyIPs.Controls.Add(this.splitterMyIPs);
			this.pnlMyIPs.Controls.Add(this.pnlTopHalfBase);
			this.pnlMyIPs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMyIPs.Location = new System.Drawing.Point(0, 26);
			this.pnlMyIPs.Name = "pnlMyIPs";
			this.pnlMyIPs.Size = new System.Drawing.Size(819, 349);
			this.pnlMyIPs.TabIndex = 1;
			// 
			// lvwIPs
			// 
			this.lvwIPs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwIPs.DocName = "";
			this.lvwIPs.FitToPage = false;
			this.lvwIPs.FullRowSelect = true;
			this.lvwIPs.GridLines = true;
			this.lvwIPs.Location = new System.Drawing.Point(0, 163);
			this.lvwIPs.Name = "lvwIPs";
			this.lvwIPs.Size = new System.Drawing.Size(819, 186);
			this.lvwIPs.TabIndex = 7;
			this.lvwIPs.Title = "";
			this.lvwIPs.View = System.Windows.Forms.View.Details;
			// 
			// splitterMyIPs
			// 
			this.splitterMyIPs.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitterMyIPs.Location = new System.Drawing.Point(0, 160);
			this.splitterMyIPs.Name = "splitterMyIPs";
			this.splitterMyIPs.Size = new System.Drawing.Size(819, 3);
			this.splitterMyIPs.TabIndex = 5;
			this.splitterMyIPs.TabStop = false;
			// 
			// pnlTopHalfBase
			// 
			this.pnlTopHalfBase.BackColor = System.Drawing.SystemColors.Desktop;
			this.pnlTopHalfBase.Controls.Add(this.lvwServers);
			this.pnlTopHalfBase.Controls.Add(this.pnlIEBase);
			this.pnlTopHalfBase.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTopHalfBase.Location = new System.Drawing.Point(0, 0);
			this.pnlTopHalfBase.Name = "pnlTopHalfBase";
			this.pnlTopHalfBase.Size = new System.Drawing.Size(819, 160);
			this.pnlTopHalfBase.TabIndex = 0;
			// 
			// lvwServers
			// 
			this.lvwServers.CheckBoxes = true;
			this.lvwServers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwServers.DocName = "";
			this.lvwServers.FitToPage = false;
			this.lvwServers.FullRowSelect = true;
			this.lvwServers.LabelEdit = true;
			this.lvwServers.Location = new System.Drawing.Point(160, 0);
			this.lvwServers.Name = "lvwServers";
			this.lvwServers.Size = new System.Drawing.Size(659, 160);
			this.lvwServers.TabIndex = 1;
			this.lvwServers.Title = "";
			this.lvwServers.View = System.Windows.Forms.View.Details;
			this.lvwServers.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvwServers_KeyPress);
			this.lvwServers.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvwServers_KeyDown);
			this.lvwServers.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvwServers_AfterLabelEdit);
			this.lvwServers.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.lvwServers_BeforeLabelEdit);
			this.lvwServers.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvwServers_ItemCheck);
			// 
			// pnlIEBase
			// 
			this.pnlIEBase.BackColor = System.Drawing.SystemColors.Highlight;
			this.pnlIEBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlIEBase.Controls.Add(this.webMyIPs);
			this.pnlIEBase.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlIEBase.Location = new System.Drawing.Point(0, 0);
			this.pnlIEBase.Name = "pnlIEBase";
			this.pnlIEBase.Size = new System.Drawing.Size(160, 160);
			this.pnlIEBase.TabIndex = 0;
			// 
			// webMyIPs
			// 
			this.webMyIPs.AddressBar = true;
			this.webMyIPs.Border3D = false;
			this.webMyIPs.DisableBackSpace = true;
			this.webMyIPs.DisableCtrlF = true;
			this.webMyIPs.DisableCtrlN = true;
			this.webMyIPs.DisableCtrlP = true;
			this.webMyIPs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webMyIPs.DockPadding.Bottom = -5;
			this.webMyIPs.DockPadding.Left = -7;
			this.webMyIPs.DockPadding.Right = -5;
			this.webMyIPs.DockPadding.Top = -10;
			this.webMyIPs.EnableHtmlDocumentEventHandling = false;
			this.webMyIPs.FlatScrollBar = false;
			this.webMyIPs.FullScreen = false;
			this.webMyIPs.Location = new System.Drawing.Point(0, 0);
			this.webMyIPs.Name = "webMyIPs";
			this.webMyIPs.Offline = false;
			this.webMyIPs.OpenInNewWindow = false;
			this.webMyIPs.Options = CMS.Controls.BrowserOptions.Offline | CMS.Controls.BrowserOptions.NoActiveXDownload;
			this.webMyIPs.RegisterAsBrowser = false;
			this.webMyIPs.RegisterAsDropTarget = true;
			this.webMyIPs.ScrollBarsVisible = false;
			this.webMyIPs.ShowWebsiteInDesigner = false;
			this.webMyIPs.Silent = false;
			this.webMyIPs.Size = new System.Drawing.Size(156, 156);
			this.webMyIPs.TabIndex = 0;
			this.webMyIPs.TheaterMode = false;
			this.webMyIPs.Url = "about:blank";
			this.webMyIPs.XPThemed = false;
			this.webMyIPs.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.webMyIPs_NavigateError);
			// 
			// tbarMyIPs
			// 
			this.tbarMyIPs.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbtnQueryStart,
            this.tbtnQueryStop,
            this.tbtnMIPSeparator1,
            this.tbtnPreviewBestComboRpt,
            this.tbtnPreviewMatrixRpt,
            this.tbtnMIPSeparator2,
            this.tbtnMIPSettings});
			this.tbarMyIPs.Divider = false;
			this.tbarMyIPs.DropDownArrows = true;
			this.tbarMyIPs.ImageList = this.imglistMyIPs;
			this.tbarMyIPs.Location = new System.Drawing.Point(0, 0);
			this.tbarMyIPs.Name = "tbarMyIPs";
			this.tbarMyIPs.ShowToolTips = true;
			this.tbarMyIPs.Size = new System.Drawing.Size(819, 26);
			this.tbarMyIPs.TabIndex = 0;
			this.tbarMyIPs.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbarMyIPs_ButtonClick);
			// 
			// tbtnQueryStart
			// 
			this.tbtnQueryStart.Enabled = false;
			this.tbtnQueryStart.ImageIndex = 0;
			this.tbtnQueryStart.Tag = "tbtnQueryStart";
			// 
			// tbtnQueryStop
			// 
			this.tbtnQueryStop.Enabled = false;
			this.tbtnQueryStop.ImageIndex = 1;
			this.tbtnQueryStop.Tag = "tbtnQueryStop";
			this.tbtnQueryStop.Visible = false;
			// 
			// tbtnMIPSeparator1
			// 
			this.tbtnMIPSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbtnPreviewBestComboRpt
			// 
			this.tbtnPreviewBestComboRpt.Enabled = false;
			this.tbtnPreviewBestComboRpt.ImageIndex = 2;
			this.tbtnPreviewBestComboRpt.Tag = "tbtnPreviewBestComboRpt";
			this.tbtnPreviewBestComboRpt.ToolTipText = "Preview \'Best Combinations\' report";
			// 
			// tbtnPreviewMatrixRpt
			// 
			this.tbtnPreviewMatrixRpt.Enabled = false;
			this.tbtnPreviewMatrixRpt.ImageIndex = 3;
			this.tbtnPreviewMatrixRpt.Tag = "tbtnPreviewMatrixRpt";
			this.tbtnPreviewMatrixRpt.ToolTipText = "Preview \'Overlap matrix\' report";
			// 
			// tbtnMIPSeparator2
			// 
			this.tbtnMIPSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbtnMIPSettings
			// 
			this.tbtnMIPSettings.ImageIndex = 5;
			this.tbtnMIPSettings.Tag = "tbtnMIPSettings";
			// 
			// imglistMyIPs
			// 
			this.imglistMyIPs.ImageSize = new System.Drawing.Size(16, 16);
			this.imglistMyIPs.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglistMyIPs.ImageStream")));
			this.imglistMyIPs.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// pgMyServers
			// 
			this.pgMyServers.Controls.Add(this.pnlMyMailServersCurrentStsBase);
			this.pgMyServers.Controls.Add(this.splitterMyMailServers);
			this.pgMyServers.Controls.Add(this.pnlMyMailServersTopHalfBase);
			this.pgMyServers.Controls.Add(this.tbarMyServers);
			this.pgMyServers.Location = new System.Drawing.Point(4, 22);
			this.pgMyServers.Name = "pgMyServers";
			this.pgMyServers.Size = new System.Drawing.Size(819, 375);
			this.pgMyServers.TabIndex = 1;
			this.pgMyServers.Text = "My Mail Servers";
			// 
			// pnlMyMailServersCurrentStsBase
			// 
			this.pnlMyMailServersCurrentStsBase.BackColor = System.Drawing.SystemColors.Info;
			this.pnlMyMailServersCurrentStsBase.Controls.Add(this.lvwMyServerSts);
			this.pnlMyMailServersCurrentStsBase.Controls.Add(this.lblMyServerSts);
			this.pnlMyMailServersCurrentStsBase.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMyMailServersCurrentStsBase.Location = new System.Drawing.Point(0, 189);
			this.pnlMyMailServersCurrentStsBase.Name = "pnlMyMailServersCurrentStsBase";
			this.pnlMyMailServersCurrentStsBase.Size = new System.Drawing.Size(819, 186);
			this.pnlMyMailServersCurrentStsBase.TabIndex = 6;
			// 
			// lvwMyServerSts
			// 
			this.lvwMyServerSts.BackColor = System.Drawing.SystemColors.ControlLight;
			this.lvwMyServerSts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwMyServerSts.DocName = "";
			this.lvwMyServerSts.FitToPage = false;
			this.lvwMyServerSts.FullRowSelect = true;
			this.lvwMyServerSts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwMyServerSts.Location = new System.Drawing.Point(0, 23);
			this.lvwMyServerSts.Name = "lvwMyServerSts";
			this.lvwMyServerSts.Size = new System.Drawing.Size(819, 163);
			this.lvwMyServerSts.TabIndex = 3;
			this.lvwMyServerSts.Title = "";
			this.lvwMyServerSts.View = System.Windows.Forms.View.Details;
			// 
			// lblMyServerSts
			// 
			this.lblMyServerSts.BackColor = System.Drawing.SystemColors.Control;
			this.lblMyServerSts.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblMyServerSts.Location = new System.Drawing.Point(0, 0);
			this.lblMyServerSts.Name = "lblMyServerSts";
			this.lblMyServerSts.Size = new System.Drawing.Size(819, 23);
			this.lblMyServerSts.TabIndex = 0;
			this.lblMyServerSts.Text = "Current Status";
			this.lblMyServerSts.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// splitterMyMailServers
			// 
			this.splitterMyMailServers.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitterMyMailServers.Location = new System.Drawing.Point(0, 186);
			this.splitterMyMailServers.Name = "splitterMyMailServers";
			this.splitterMyMailServers.Size = new System.Drawing.Size(819, 3);
			this.splitterMyMailServers.TabIndex = 5;
			this.splitterMyMailServers.TabStop = false;
			this.splitterMyMailServers.Visible = false;
			// 
			// pnlMyMailServersTopHalfBase
			// 
			this.pnlMyMailServersTopHalfBase.BackColor = System.Drawing.SystemColors.Desktop;
			this.pnlMyMailServersTopHalfBase.Controls.Add(this.lvwBlacklistedSvrs);
			this.pnlMyMailServersTopHalfBase.Controls.Add(this.lblBlacklistedSvrs);
			this.pnlMyMailServersTopHalfBase.Controls.Add(this.pnlMyMailServersIEBase);
			this.pnlMyMailServersTopHalfBase.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlMyMailServersTopHalfBase.Location = new System.Drawing.Point(0, 26);
			this.pnlMyMailServersTopHalfBase.Name = "pnlMyMailServersTopHalfBase";
			this.pnlMyMailServersTopHalfBase.Size = new System.Drawing.Size(819, 160);
			this.pnlMyMailServersTopHalfBase.TabIndex = 2;
			// 
			// lvwBlacklistedSvrs
			// 
			this.lvwBlacklistedSvrs.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvwBlacklistedSvrs.DocName = "";
			this.lvwBlacklistedSvrs.FitToPage = false;
			this.lvwBlacklistedSvrs.FullRowSelect = true;
			this.lvwBlacklistedSvrs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.lvwBlacklistedSvrs.Location = new System.Drawing.Point(160, 23);
			this.lvwBlacklistedSvrs.Name = "lvwBlacklistedSvrs";
			this.lvwBlacklistedSvrs.Size = new System.Drawing.Size(659, 137);
			this.lvwBlacklistedSvrs.TabIndex = 9;
			this.lvwBlacklistedSvrs.Title = "";
			this.lvwBlacklistedSvrs.View = System.Windows.Forms.View.Details;
			// 
			// lblBlacklistedSvrs
			// 
			this.lblBlacklistedSvrs.BackColor = System.Drawing.SystemColors.Control;
			this.lblBlacklistedSvrs.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblBlacklistedSvrs.Location = new System.Drawing.Point(160, 0);
			this.lblBlacklistedSvrs.Name = "lblBlacklistedSvrs";
			this.lblBlacklistedSvrs.Size = new System.Drawing.Size(659, 23);
			this.lblBlacklistedSvrs.TabIndex = 7;
			this.lblBlacklistedSvrs.Text = "Blacklisted Mail Servers Detected";
			this.lblBlacklistedSvrs.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// pnlMyMailServersIEBase
			// 
			this.pnlMyMailServersIEBase.BackColor = System.Drawing.SystemColors.Highlight;
			this.pnlMyMailServersIEBase.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlMyMailServersIEBase.Controls.Add(this.webMyMailServers);
			this.pnlMyMailServersIEBase.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlMyMailServersIEBase.Location = new System.Drawing.Point(0, 0);
			this.pnlMyMailServersIEBase.Name = "pnlMyMailServersIEBase";
			this.pnlMyMailServersIEBase.Size = new System.Drawing.Size(160, 160);
			this.pnlMyMailServersIEBase.TabIndex = 0;
			// 
			// webMyMailServers
			// 
			this.webMyMailServers.AddressBar = true;
			this.webMyMailServers.Border3D = false;
			this.webMyMailServers.DisableBackSpace = true;
			this.webMyMailServers.DisableCtrlF = true;
			this.webMyMailServers.DisableCtrlN = true;
			this.webMyMailServers.DisableCtrlP = true;
			this.webMyMailServers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webMyMailServers.DockPadding.Bottom = -5;
			this.webMyMailServers.DockPadding.Left = -7;
			this.webMyMailServers.DockPadding.Right = -5;
			this.webMyMailServers.DockPadding.Top = -10;
			this.webMyMailServers.EnableHtmlDocumentEventHandling = false;
			this.webMyMailServers.FlatScrollBar = false;
			this.webMyMailServers.FullScreen = false;
			this.webMyMailServers.Location = new System.Drawing.Point(0, 0);
			this.webMyMailServers.Name = "webMyMailServers";
			this.webMyMailServers.Offline = false;
			this.webMyMailServers.OpenInNewWindow = false;
			this.webMyMailServers.Options = CMS.Controls.BrowserOptions.Offline | CMS.Controls.BrowserOptions.NoActiveXDownload;
			this.webMyMailServers.RegisterAsBrowser = false;
			this.webMyMailServers.RegisterAsDropTarget = true;
			this.webMyMailServers.ScrollBarsVisible = false;
			this.webMyMailServers.ShowWebsiteInDesigner = false;
			this.webMyMailServers.Silent = false;
			this.webMyMailServers.Size = new System.Drawing.Size(156, 156);
			this.webMyMailServers.TabIndex = 0;
			this.webMyMailServers.TheaterMode = false;
			this.webMyMailServers.Url = "about:blank";
			this.webMyMailServers.XPThemed = false;
			this.webMyMailServers.NavigateError += new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler(this.webMyMailServers_NavigateError);
			// 
			// tbarMyServers
			// 
			this.tbarMyServers.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.tbtnMMSQueryStart,
            this.tbtnMMSQueryStop,
            this.tbtnMMSSeparator1,
            this.tbtnPreviewMMSSummaryRpt,
            this.tbtnMMSSeparator2,
            this.tbtnMMSSettings});
			this.tbarMyServers.ButtonSize = new System.Drawing.Size(23, 22);
			this.tbarMyServers.Divider = false;
			this.tbarMyServers.DropDownArrows = true;
			this.tbarMyServers.ImageList = this.imglistMyIPs;
			this.tbarMyServers.Location = new System.Drawing.Point(0, 0);
			this.tbarMyServers.Name = "tbarMyServers";
			this.tbarMyServers.ShowToolTips = true;
			this.tbarMyServers.Size = new System.Drawing.Size(819, 26);
			this.tbarMyServers.TabIndex = 0;
			this.tbarMyServers.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tbarMyServers_ButtonClick);
			// 
			// tbtnMMSQueryStart
			// 
			this.tbtnMMSQueryStart.ImageIndex = 0;
			this.tbtnMMSQueryStart.Tag = "tbtnMMSQueryStart";
			// 
			// tbtnMMSQueryStop
			// 
			this.tbtnMMSQueryStop.ImageIndex = 1;
			this.tbtnMMSQueryStop.Tag = "tbtnMMSQueryStop";
			this.tbtnMMSQueryStop.Visible = false;
			// 
			// tbtnMMSSeparator1
			// 
			this.tbtnMMSSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbtnPreviewMMSSummaryRpt
			// 
			this.tbtnPreviewMMSSummaryRpt.ImageIndex = 4;
			this.tbtnPreviewMMSSummaryRpt.Tag = "tbtnPreviewMMSSummaryRpt";
			// 
			// tbtnMMSSeparator2
			// 
			this.tbtnMMSSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// tbtnMMSSettings
			// 
			this.tbtnMMSSettings.ImageIndex = 5;
			this.tbtnMMSSettings.Tag = "tbtnMMSSettings";
			// 
			// mainTimer
			// 
			this.mainTimer.Interval = 500;
			this.mainTimer.Tick += new System.EventHandler(this.mainTimer_Tick);
			// 
			// imglistStsAnimation
			// 
			this.imglistStsAnimation.ImageSize = new System.Drawing.Size(16, 16);
			this.imglistStsAnimation.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imglistStsAnimation.ImageStream")));
			this.imglistStsAnimation.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(827, 465);
			this.Controls.Add(this.tabMain);
			this.Controls.Add(this.tbarMain);
			this.Controls.Add(this.stsBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "frmMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "BL-Monitor";
			this.Click += new System.EventHandler(this.frmMain_Click);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.frmMain_Layout);
			this.Activated += new System.EventHandler(this.frmMain_Activated);
			this.Enter += new System.EventHandler(this.frmMain_Enter);
			((System.ComponentModel.ISupportInitialize)(this.stsPanelGeneral)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stsPanelCfgName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stsPanelServer)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.stsPanelAnimation)).EndInit();
			this.tabMain.ResumeLayout(false);
			this.pgMyIPs.ResumeLayout(false);
			this.pnlMyIPs.ResumeLayout(false);
			this.pnlTopHalfBase.ResumeLayout(false);
			this.pnlIEBase.ResumeLayout(false);
			this.pgMyServers.ResumeLayout(false);
			this.pnlMyMailServersCurrentStsBase.ResumeLayout(false);
			this.pnlMyMailServersTopHalfBase.ResumeLayout(false);
			this.pnlMyMailServersIEBase.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			// Entry point. It parses the command line, moves to the requested start directory,
			// enforces a single running instance, shows the splash screen only for interactive
			// runs, and runs frmMain.
			string sMsg;

			try
			{
				// g_CmdLineArgs is static and read throughout the form. It must be parsed before
				// frmMain is constructed, because the constructor and the message helpers consult
				// its export and mail flags.
				g_CmdLineArgs = new BLMCmdLineArgs(args);
				g_CmdLineArgs.Parse();

				//ensure that the BLMonitor executable is started in the same directory as the XML files
				try
				{
					// A bad start directory is ignored here, and the program keeps running in the
					// current directory.
					if (g_CmdLineArgs.m_sStartDir.Length > 0)
					{
						g_sDirFromCmdLine = CleanPath(g_CmdLineArgs.m_sStartDir);
						System.IO.Directory.SetCurrentDirectory(g_sDirFromCmdLine);
					}
				}
				catch(Exception e)
				{
					sMsg = e.Message;
				}

				//create a mutex for this app instance
				string sAppMutexName = "BLMonitor.Instance.Mutex";
				// The named mutex marks the running instance. The 1 ms wait fails while another
				// process owns it. The using block spans Application.Run, so the mutex stays owned
				// for the lifetime of the window.
				using (System.Threading.Mutex mutex = new System.Threading.Mutex(false, sAppMutexName))
				{
					//if another instance is already running, exit
					if (!mutex.WaitOne(1, true))
					{
						// The second instance tells the user, then tries to bring the existing
						// window forward, first under the free title and then under the PRO title,
						// and exits.
						MessageBox.Show("BL-Monitor is already running.", frmMain.BLM_MSGBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						bool bResult = WindowsHelper.ActivateWindow(frmMain.BLM_TITLE);
						if (!bResult)
						{
							WindowsHelper.ActivateWindow(frmMain.BLM_TITLE_PRO);
						}
						return;
					}

					// Export and mail runs show no splash screen and skip the 4-second pause.
					if ((!g_CmdLineArgs.m_bExporting) && (!g_CmdLineArgs.m_bMailing))
					{
						SplashScreen.ShowSplashScreen();
						Application.DoEvents();

						SplashScreen.SetStatus("See Vendorco's website for other products");
						Thread.Sleep(4000);
					}
					Application.Run(new frmMain());
				}
			}
			catch(Exception e)
			{
				// There is no form instance at this point, so errors go straight to the
				// BLMonitor.ERR log through the static helper.
				sMsg = e.Message;
				GiveErrorMsgS(sMsg);
			}
		}

		/// <summary>
		/// returns the file version of the executable as major.minor.build
		/// </summary>
		public static string GetVersionString()
		{
			System.Diagnostics.FileVersionInfo Info = System.Diagnostics.FileVersionInfo.GetVersionInfo("BLMonitor.exe");
			string sVersion = String.Format("{0}.{1}.{2}", Info.FileMajorPart, Info.FileMinorPart, Info.FileBuildPart);
			return sVersion;
		}

		#region Event Handlers
		private void frmMain_Activated(object sender, System.EventArgs e)
		{
		}

		private void frmMain_Enter(object sender, System.EventArgs e)
		{
		}

		private void frmMain_Click(object sender, System.EventArgs e)
		{
		}

		#endregion // Event handlers
		/// <summary>
		/// Progress dialogs are shown only in interactive runs; in export or mail runs this does
		/// nothing.
		/// </summary>
		public void ShowStatusDlg(string sStatus)
		{
			if ((!g_CmdLineArgs.m_bExporting) && (!g_CmdLineArgs.m_bMailing))
			{
				m_StsDlg.ShowStatus(sStatus);
			}
		}

		public void HideStatusDlg()
		{
			m_StsDlg.Hide();
		}

		/// <summary>
		/// Updates the general message panel, then refreshes the configuration name and SQL server
		/// panels from current settings, showing "(Local)" for an empty server name. Does nothing
		/// once closing has started.
		/// </summary>
		public void UpdateStatusPanels(string sText)
		{
			if (m_bClosing)
			{
				return;
			}

			stsBar.Panels[0].Text = sText;

			if ((m_sConfigName == null) || (m_sConfigName == ""))
			{
				stsBar.Panels[1].Text = "Using prSettings.XML";
			}
			else
			{
				stsBar.Panels[1].Text = m_sConfigName;
			}

			if ((m_Settings.m_ConnSettings.m_sServerName == null) || (m_Settings.m_ConnSettings.m_sServerName == ""))
			{
				stsBar.Panels[2].Text = "(Local)";
			}
			else
			{
				stsBar.Panels[2].Text = m_Settings.m_ConnSettings.m_sServerName;
			}

		}

		/// <summary>
		/// These three helpers replace, set or clear bits of m_TimerActions under the same lock the
		/// timer takes, so changes never interleave with a tick's read of the flags.
		/// </summary>
		public void SetTimerActions(TimerActions TmrActions)
		{
			lock(this)
			{
				m_TimerActions = TmrActions;
			}
		}


		public void AddTimerActions(TimerActions TmrActions)
		{
			lock(this)
			{
				m_TimerActions |= TmrActions;
			}
		}

		public void DelTimerActions(TimerActions TmrActions)
		{
			lock(this)
			{
				m_TimerActions &= ~TmrActions;
			}
		}


		/// <summary>
		/// The lock is re-entered by AddTimerActions; a thread may take the same monitor twice.
		/// </summary>
		public void TurnOnFlashWindow()
		{
			lock(this)
			{
				AddTimerActions(TimerActions.TMRACT_FLASHWINDOW);
			}
		}

		/// <summary>
		/// The flag is read outside the lock, then cleared under it, and the caption is restored
		/// with FlashWindow(…, 0).
		/// </summary>
		public void TurnOffFlashWindow()
		{
			if ((m_TimerActions & TimerActions.TMRACT_FLASHWINDOW) > 0)
			{
				lock(this)
				{
					DelTimerActions(TimerActions.TMRACT_FLASHWINDOW);
					FlashWindow(this.Handle.ToInt32(), 0);
				}
			}
		}

		/// <summary>
		/// Converts minutes to timer ticks; with 2 ticks per second, 5 minutes is 5 × 60 × 2 = 600
		/// ticks.
		/// </summary>
		private long TicksInMinute(long lMinutes)
		{
			long lTicks = (lMinutes * 60) * (1000/TIMER_INTERVAL);
			return lTicks;
		}

		/// <summary>
		/// Converts seconds to timer ticks; with the 500 ms interval, 300 seconds is 600 ticks.
		/// </summary>
		private long TicksInSecond(long lSeconds)
		{
			long lTicks = (lSeconds) * (1000/TIMER_INTERVAL);
			return lTicks;
		}

		/// <summary>
		/// Runs every TIMER_INTERVAL on the UI thread. Each action is chosen by a flag in
		/// m_TimerActions and, for the periodic ones, by the tick count being an exact multiple of
		/// the period in ticks.
		/// </summary>
		private void mainTimer_Tick(object sender, System.EventArgs e)
		{
			if (m_bClosing)
			{
				return;
			}

			// The count advances even when no action runs, so periods stay anchored to the
			// start-up time.
			m_lTickCount += 1;

			lock(this)
			{
				//determine if window title is to be flashed
				if ((m_TimerActions & TimerActions.TMRACT_FLASHWINDOW) > 0)
				{
					// FlashWindow toggles the caption each time it is called. m_iFlash just
					// alternates between 0 and 1 alongside it.
					FlashWindow(this.Handle.ToInt32(), 1);
					m_iFlash = 1 - m_iFlash;
				}

				//determine if My Mail Servers query needs to be restarted
				if (((m_TimerActions & TimerActions.TMRACT_CHKMMS_START) > 0) &&
					((m_lTickCount % TicksInMinute(m_Settings.m_iMMSRequeryPeriod)) == 0) &&
					(m_MMSWorker == null) && (!m_bInSettingsDlg))
				{
					// A scheduled pass always starts fresh: counters, traversal point and
					// blacklisted flags are reset first. With a 60 minute requery period it fires
					// every 7200 ticks, but only if no pass is running and no settings dialog is
					// open.
					ResetMMSWorker();
					StartMMS();
				}

				//determine if ad is to be refreshed
				if ((m_TimerActions & TimerActions.TMRACT_AD_REFRESH) > 0)
				{
					// The ad's period in seconds comes from the tag of the ad URL, with 300 as the
					// fallback. A value of 0 or less turns refreshing off; 300 refreshes every 600
					// ticks.
					long lDuration = m_LatestVersion.m_AdvURL.TagToLong(300);
					if ((lDuration > 0) && ((m_lTickCount % TicksInSecond(lDuration)) == 0))
					{
						RefreshAds();
					}
				}
            }
		}

		/// <summary>
		/// Called from the timer on the ad period. After a start-up announcement, the first call on
		/// a tick divisible by 3 replaces the local default ad with the real ad URL. Then only the
		/// browser on the visible tab is reloaded.
		/// </summary>
		public void RefreshAds()
		{
			//handle special case of displaying the default ad in the beginning
			if (m_bStartUpDefaultAd)
			{
				//wait for 3 ticks
				if ((m_lTickCount%3) == 0)
				{
					string sAdURL = GetAdvURL();
					webMyIPs.Url = sAdURL;
					webMyMailServers.Url = sAdURL;
					m_bStartUpDefaultAd = false;
				}
			}

			// Compares the selected tab by name, so only the visible page's browser is refreshed.
			if ((pgMyIPs).Name == tabMain.SelectedTab.Name)
			{
				webMyIPs.Refresh(RefreshType.Normal | RefreshType.CreateNewBrowserComponent);
			}
			
			if (pgMyServers.Name == tabMain.SelectedTab.Name)
			{
				webMyMailServers.Refresh(RefreshType.Normal | RefreshType.CreateNewBrowserComponent);
			}
		}

		private void AddColumn(ref PrintableListView lvwTarget, int iWidth, string sHeader, HorizontalAlignment HAlign)
		{
			ColumnHeader colHeader = new ColumnHeader();
			colHeader.Text = sHeader;
			colHeader.TextAlign = HAlign;
			colHeader.Width = iWidth;

			lvwTarget.Columns.Add(colHeader);
		}


		/// <summary>
		/// Rebuilds lvwIPs from the first table filled by QueryIPsFromSql. Each row's fld_EventCIP
		/// column is added as an IP row, and unchecked servers' columns are then grayed. Returns
		/// the number of rows in that table.
		/// </summary>
		public int AddIPItemsFromDS()
		{
			string sIP;
			int iCIPCount;
			DataTable tblIPs = m_DS.Tables[0];

			int iIPCountNow = tblIPs.Rows.Count;

			lvwIPs.Items.Clear();
			for(int i = 0; i < tblIPs.Rows.Count; i ++)
			{
				DataRow rowIP = tblIPs.Rows[i];
				// The casts assume the query shape in QueryIPsFromSql: fld_EventCIP as a string
				// and CountOfCIP as an int.
				sIP = (string)rowIP["fld_EventCIP"];
				iCIPCount = (int)rowIP["CountOfCIP"];
				AddIPItem(sIP);
			}
			
			ActivateIPColumns();

			return iIPCountNow;

		}

		private void CreateServerListHeaders()
		{
			int i;
			ColumnInfo colServerInfo;

			//Get the column information
			for(i = 0; i < m_ServerColInfo.GetLength(0); i++)
			{
				colServerInfo = m_ServerColInfo[i];
				AddColumn(ref lvwServers, (int)colServerInfo.m_lSize, colServerInfo.m_sColName, colServerInfo.m_Alignment);
			}
		}

		private void CreateMyServerHeaders()
		{
			int i;
			ColumnInfo ciCol;

			//Get the column information
			for(i = 0; i < m_MyServerBLColInfo.GetLength(0); i++)
			{
				ciCol = m_MyServerBLColInfo[i];
				AddColumn(ref lvwBlacklistedSvrs, (int)ciCol.m_lSize, ciCol.m_sColName, ciCol.m_Alignment);
			}

			for(i = 0; i < m_MyServerStatusColInfo.GetLength(0); i++)
			{
				ciCol = m_MyServerStatusColInfo[i];
				AddColumn(ref lvwMyServerSts, (int)ciCol.m_lSize, ciCol.m_sColName, ciCol.m_Alignment);
			}
		}



		private int CountServersInListView(bool bChecked)
		{
			int iCount = 0;

			if (bChecked)
			{
				iCount = lvwServers.CheckedItems.Count;
			}
			else
			{
				iCount = lvwServers.Items.Count;
			}

			return iCount;
		}


		/// <summary>
		/// Adds a server to both m_ServerInfoCollection and lvwServers at the same index, keeping
		/// the shared index alignment. Returns null, with no other change, when the seven-server
		/// cap is reached or the name already exists.
		/// </summary>
		private ListViewItem AddServerItem(string sServer, bool bChecked)
		{
			ServerInfo newServer;

			ListViewItem itemNew = null;
			ListViewItem.ListViewSubItem subItem;

			int iCount = m_ServerInfoCollection.Count;

			if (iCount < MAX_SERVER_ITEMS)
			{
				// A name already present is silently skipped, so duplicate entries in the saved
				// settings collapse to one row.
				if (m_ServerInfoCollection.Find(sServer) < 0)
				{
					//add to sColl, with a blank entry for each IP already loaded
					newServer = new ServerInfo(sServer, bChecked);
					// The new server gets one blank IPInfo per IP already loaded, so its per-IP
					// list has the same length as m_IPAddrColl and IP index i means the same
					// address in every server.
					foreach (string sIP in m_ServerInfoCollection.m_IPAddrColl)
					{
						newServer.m_IPInfoColl.Add(new IPInfo());
					}
					m_ServerInfoCollection.Add(newServer);

					itemNew = lvwServers.Items.Add(sServer);
					itemNew.UseItemStyleForSubItems = false;
					itemNew.Checked = bChecked;

					// Sub-items 1 to 7 start empty; ActivateServerItem then fills in default texts
					// or grays them out.
					for (int i = 1; i < m_ServerColInfo.GetLength(0); i ++)
					{
						subItem = new ListViewItem.ListViewSubItem();
						subItem.Text = "";
						itemNew.SubItems.Add(subItem);
					}

					ActivateServerItem(itemNew.Index, bChecked);
				}
			}
			else
			{
				UpdateStatusPanels("Maximum # of DNSBL servers have already been reached.");
			}

			return itemNew;
		}

		/// <summary>
		/// Clears the result cell of one server in every IP row. Activating restores the default
		/// style; deactivating grays it. The bounds test skips rows too short to hold a server
		/// column separate from the trailing last-info column; for example, with three servers a
		/// row has 6 sub-items, and server 2's cell 4 passes because 4 &lt; 5.
		/// </summary>
		private void ActivateIPCol(int iServerIndex, bool bActivate)
		{
			ListViewItem.ListViewSubItem subItem;

			foreach(ListViewItem itemIP in lvwIPs.Items)
			{
				if ((iServerIndex + IPBASE_COLUMN_COUNT) < (itemIP.SubItems.Count - 1))
				{
					if (bActivate)
					{
						subItem = itemIP.SubItems[iServerIndex + IPBASE_COLUMN_COUNT];
						subItem.ResetStyle();
						subItem.Text = "";
					}
					else
					{
						subItem = itemIP.SubItems[iServerIndex + IPBASE_COLUMN_COUNT];
						subItem.BackColor = System.Drawing.Color.LightGray;
						subItem.Text = "";
					}
				}
			}
		}

		/// <summary>
		/// Applies each server's check state to its IP column. The load paths call it after filling
		/// lvwIPs, so new rows show unchecked servers grayed.
		/// </summary>
		private void ActivateIPColumns()
		{
			for(int iRow = 0; iRow < lvwServers.Items.Count; iRow++)
			{
				ListViewItem itemServer = lvwServers.Items[iRow];
				ActivateIPCol(iRow, itemServer.Checked);
			}
		}

		/// <summary>
		/// Shows a server row as active, with default texts such as "-" and "0ms", or as inactive,
		/// with blank gray cells. It records the state in m_ServerInfoCollection.m_bChecked and
		/// then re-evaluates whether My IPs may start. It also lowers m_bAddingServer.
		/// </summary>
		private void ActivateServerItem(int iIndex, bool bActivate)
		{
			ListViewItem itemRow = lvwServers.Items[iIndex];
			ListViewItem.ListViewSubItem subItem;
			int iSubItemCount = itemRow.SubItems.Count;

			m_bAddingServer = false;

			for(int iColumn = 1; iColumn < m_ServerColInfo.GetLength(0); iColumn ++)
			{
				ColumnInfo colInfo = m_ServerColInfo[iColumn];

				if (iColumn < iSubItemCount)
				{
					if (bActivate)
					{
						//activate text
						subItem = itemRow.SubItems[iColumn];
						subItem.Text = colInfo.m_sDefaultText;

						//activate 'foreground' and 'background'
						subItem.ResetStyle();
					}
					else
					{
						subItem = itemRow.SubItems[iColumn];
						subItem.Text = "";
						subItem.BackColor = System.Drawing.Color.LightGray;
					}
				}
			}

			// The collection's check flag is set here, before the list view applies the new check
			// state. This lets OkToEnableMIPQueryStart count the new state from inside the
			// ItemCheck event.
			m_ServerInfoCollection[iIndex].m_bChecked = bActivate;

			m_bAddingServer = false;

			bool bOkToStart = OkToEnableMIPQueryStart();
			EnableQueryButtons("tbtnQueryStart", bOkToStart);
		}

		/// <summary>
		/// Used when the settings hold no saved DNSBL list; seven entries exactly fill
		/// MAX_SERVER_ITEMS.
		/// </summary>
		private void AddDefaultServerItems()
		{
			//add default server items
			AddServerItem("sbl-xbl.spamhaus.org", true);
			AddServerItem("dynablock.njabl.org", true);
			AddServerItem("dnsbl.sorbs.net", true);
			AddServerItem("list.dsbl.org", true);
			AddServerItem("bl.spamcop.net", true);
			AddServerItem("bl.csma.biz", true);
			AddServerItem("psbl.surriel.com", true);
		}

		/// <summary>
		/// Restores the saved DNSBL list. Each entry is a one-character check flag followed by the
		/// server name. For example, "1bl.example.org" adds bl.example.org checked, and
		/// "0bl.example.org" adds it unchecked. WriteSettings produces the same format.
		/// </summary>
		private void AddServerItemsFromArray()
		{
			string sDirectiveValue;
			bool bChecked;
			lvwServers.Items.Clear();

			foreach(string sDirective in m_Settings.m_DNSBLArr)
			{
				sDirectiveValue = sDirective.Substring(1);
				bChecked = (sDirective[0] == '1') ? true : false;

				AddServerItem(sDirectiveValue, bChecked);
			}
		}

		/// <summary>
		/// A width of -2 makes a list-view column size itself to fit its header text. Only the
		/// server and last-info columns are resized; "#" and "IP Address" keep their fixed widths.
		/// </summary>
		private void AdjustTimingColumnWidths()
		{
			for(int i = IPBASE_COLUMN_COUNT; i < lvwIPs.Columns.Count; i ++)
			{
				lvwIPs.Columns[i].Width = -2;
			}
		}

		private void AdjustServerColumnWidths()
		{
			for(int i = 1; i < lvwServers.Columns.Count; i ++)
			{
				lvwServers.Columns[i].Width = -2;
			}
		}


		/// <summary>
		/// Must run after the server rows exist. It adds "#", "IP Address", one 50-pixel column per
		/// server in lvwServers order, and the trailing "Last info returned" column.
		/// </summary>
		private void CreateIPListHeaders()
		{
			string sServerName;

			AddColumn(ref lvwIPs, 35, "#", HorizontalAlignment.Center);
			AddColumn(ref lvwIPs, 110, "IP Address", HorizontalAlignment.Left);

			for(int i = 0; i < lvwServers.Items.Count; i ++)
			{
				sServerName = lvwServers.Items[i].Text;
				AddColumn(ref lvwIPs, 50, sServerName, HorizontalAlignment.Center);
			}

			AddColumn(ref lvwIPs, 100, "Last info returned", HorizontalAlignment.Left);

			AdjustTimingColumnWidths();

		}

		/// <summary>
		/// Appends an IP row: sub-item 0 is a 1-based row number, sub-item 1 is the address, then
		/// one blank cell per server and a blank last-info cell. The row's cell count always
		/// matches the header layout from CreateIPListHeaders. The address is also registered in
		/// m_ServerInfoCollection.
		/// </summary>
		public ListViewItem AddIPItem(string sIP)
		{
			ListViewItem itemNew;
			ListViewItem.ListViewSubItem subItem;

			int iRow = lvwIPs.Items.Count;
			// Numbers follow the current row count, so the fourth IP added is labelled "4". Rows
			// are only ever cleared as a whole, never renumbered.
			string sIndex = (iRow + 1).ToString();

			itemNew = lvwIPs.Items.Add(sIndex);
			if (itemNew != null)
			{
				itemNew.BackColor = System.Drawing.Color.LightBlue;
				itemNew.UseItemStyleForSubItems = false;
				itemNew.Checked = true;

				itemNew.SubItems.Add(sIP);

				for (int i = 0; i < lvwServers.Items.Count; i ++)
				{
					subItem = new ListViewItem.ListViewSubItem();
					subItem.Text = "";
					itemNew.SubItems.Add(subItem);
				}

				//add extra column for 'last info'
				subItem = new ListViewItem.ListViewSubItem();
				subItem.Text = "";
				itemNew.SubItems.Add(subItem);

				// Registers the IP in the shared collection, whose IP list the export and report
				// code index in parallel with the rows.
				m_ServerInfoCollection.AddIP(sIP);
			}

			return itemNew;
		}


		private void AddTestIPItems()
		{
			AddIPItem("203.0.113.1");
			AddIPItem("203.0.113.2");
			AddIPItem("203.0.113.3");
			AddIPItem("203.0.113.4");
			AddIPItem("203.0.113.5");
			AddIPItem("203.0.113.6");
			AddIPItem("203.0.113.7");
			AddIPItem("203.0.113.8");
			AddIPItem("203.0.113.9");
			AddIPItem("203.0.113.10");
			AddIPItem("203.0.113.11");
			AddIPItem("203.0.113.12");
			AddIPItem("203.0.113.13");
		}

		/// <summary>
		/// Deletes every selected server from lvwServers, from m_ServerInfoCollection, from the
		/// lvwIPs headers and from each IP row, all at the same index, so the alignment of the
		/// three stays intact. Afterwards it selects the row that took the place of the first
		/// deleted one.
		/// </summary>
		private void DeleteSelectedServers()
		{
			int iCount = lvwServers.SelectedItems.Count;
			int iCurIndex = -1;

			if (iCount > 0)
			{
				//mark that the data is not logically valid anymore
				EnableMyIPsPreviewRptButtons(false);

				//Mark that the Settings are dirty
				m_bChanged = true;

				iCurIndex = lvwServers.Items.IndexOf(lvwServers.SelectedItems[0]);
			}

			// Walking from the last selected item backwards keeps the indexes of the items still
			// to be removed valid after each removal.
			for(int i = (iCount - 1); i >= 0; i --)
			{
				ListViewItem itemRow = lvwServers.SelectedItems[i];
				int iIndex = lvwServers.Items.IndexOf(itemRow);

				// The four removals below must use the same index; dropping any one would shift
				// later servers against their IP columns.
				lvwServers.Items.RemoveAt(iIndex);
				m_ServerInfoCollection.RemoveAt(iIndex);
				lvwIPs.Columns.RemoveAt(iIndex + IPBASE_COLUMN_COUNT);

				//scan through the IP List View and delete row result and timing columns
				for(int iRow = 0, iRowCount = lvwIPs.Items.Count; iRow < iRowCount; iRow ++)
				{
					lvwIPs.Items[iRow].SubItems.RemoveAt(iIndex + IPBASE_COLUMN_COUNT);
				}

				iCount = lvwServers.Items.Count;

				// Keeps a selection after deletion: if the first deleted row was at index 4 and
				// only 4 rows remain, index 3 is selected.
				if (iCurIndex >= 0)
				{
					if (iCount > 0)
					{
						if ((iCurIndex >= iCount))
						{
							iCurIndex = iCount-1;
						}

						lvwServers.Items[iCurIndex].Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// Renames the server in the collection and in its lvwIPs column header, then resizes that
		/// header to fit.
		/// </summary>
		private void SetServerName(int iServerIndex, string sServerName)
		{
			m_ServerInfoCollection[iServerIndex].m_sServer = sServerName;
			lvwIPs.Columns[iServerIndex + IPBASE_COLUMN_COUNT].Text = sServerName;
			lvwIPs.Columns[iServerIndex + IPBASE_COLUMN_COUNT].Width = -2;
		}

		/// <summary>
		/// Appends -2, -3 and so on until the name is free. For example, if NEW-SERVER and
		/// NEW-SERVER-2 exist, NEW-SERVER-3 is returned. The search only ends once an unused name
		/// is found.
		/// </summary>
		private string ChooseUniqueServerName(string sBaseName)
		{
			string sHypotheticalName = sBaseName;
			int iUniquifier = 2;

			while(m_ServerInfoCollection.Find(sHypotheticalName) >= 0)
			{
				sHypotheticalName = String.Format("{0}-{1}", sBaseName, iUniquifier ++);
			}

			return sHypotheticalName;
		}

		/// <summary>
		/// Adds a placeholder-named server, inserts its result column just before the last-info
		/// column in lvwIPs, and starts a label edit so the user types the real name. The report
		/// buttons are disabled because existing results no longer match the server set.
		/// </summary>
		private void AddNewServer(string sServer)
		{
			m_bAddingServer = true;

			if (m_ServerInfoCollection.Count < MAX_SERVER_ITEMS)
			{
				//mark that the data is not logically valid anymore
				EnableMyIPsPreviewRptButtons(false);

				//come up with a hypothetical name that does not already exist
				string sNeoServer = ChooseUniqueServerName(sServer);

				m_bGiveNewServerMsg = false;

				bool bChecked = true;
				ListViewItem itemNew = AddServerItem(sNeoServer, bChecked);
				if (itemNew != null)
				{
					//add a column to the lvwIPs
					lvwIPs.BeginUpdate();

					// The insert position keeps the new column at server index + 2. For example,
					// with 3 servers there are 6 columns, so the insert goes at 5 = 3 + 2, just
					// ahead of "Last info returned".
					int iInsertIndex = lvwIPs.Columns.Count - 1;
					lvwIPs.Columns.Insert(iInsertIndex, sNeoServer, 50, HorizontalAlignment.Center);

					//add a subitem to each row in lvwIPs, but not the 'LastInfo' column
					for(int iRow = 0, iRowCount = lvwIPs.Items.Count; iRow < iRowCount; iRow ++)
					{
						ListViewItem.ListViewSubItem subItem = new ListViewItem.ListViewSubItem();
						subItem.Text = "";
						lvwIPs.Items[iRow].SubItems.Insert(iInsertIndex, subItem);
					}

					//adjust column header width to fit text
					lvwIPs.Columns[iInsertIndex].Width = -2;
					lvwIPs.EndUpdate();

					//begin to edit the new IP server name
					itemNew.EnsureVisible();
					// The rename goes through lvwServers_AfterLabelEdit, which either accepts the
					// new name or leaves the server unchecked.
					itemNew.BeginEdit();

					ActivateServerItem(itemNew.Index, bChecked);

					m_bGiveNewServerMsg = true;

					//Mark that the Settings are dirty
					m_bChanged = true;
				}
				else
				{
					GiveErrorMsg("ERROR: Couldn't add new server.");
				}
			}
			else
			{
				GiveInfoMsg("Maximum # of DNSBL servers allowed has been reached.");
			}
			m_bAddingServer = false;
		}

		/// <summary>
		/// Enforces two rules on check changes. Nothing may change while a My IPs query runs, and a
		/// server still carrying the placeholder name stays inactive. Valid changes update the
		/// server row and, except during AddNewServer, its IP column, and they mark the settings
		/// dirty.
		/// </summary>
		private void lvwServers_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// The list view applies e.NewValue after this handler, so assigning e.CurrentValue
			// back is how a change is refused.
			if (m_DNSBLWorker == null)
			{
				//mark that the data is not logically valid anymore
				EnableMyIPsPreviewRptButtons(false);

				string sServerName = lvwServers.Items[e.Index].Text;
				// Compared case-sensitively here, while AfterLabelEdit compares in upper case.
				if (!sServerName.StartsWith(BLM_DEFAULT_NEWSERVERNAME))
				{
					//Mark that the Settings are dirty
					m_bChanged = true;

					bool bActivate = (e.NewValue == CheckState.Checked) ? true : false;
					ActivateServerItem(e.Index, bActivate);

					if (!m_bAddingServer)
					{
						ActivateIPCol(e.Index, bActivate);
					}
				}
				else
				{
					// A placeholder server is always shown as inactive, whatever check state was
					// requested.
					ActivateServerItem(e.Index, false);

					if (!m_bAddingServer)
					{
						ActivateIPCol(e.Index, false);
					}

					if ((!m_bAddingServer) && (m_bGiveNewServerMsg) && (e.NewValue == CheckState.Checked))
					{
						// The user tried to check a placeholder server, so the check is undone and
						// a warning explains the rename rule.
						e.NewValue = e.CurrentValue;

						//won't let check newly created servers unless they are valid and once its name has been changed
						string sErr = String.Format("'{0}' is not a valid DNSBL Server name.\n\nYou must change this name before\nyou can change the check state.", sServerName);
						GiveWarningMsg(sErr);
					}
				}
			}
			else
			{
				e.NewValue = e.CurrentValue;
				GiveInfoMsg("Cannot check/uncheck a server while query is in progress");
			}
		}

		private void lvwServers_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// Delete removes the selected servers and Insert adds a placeholder server, but only while
		/// no My IPs query runs.
		/// </summary>
		private void lvwServers_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (m_DNSBLWorker == null)
			{
				switch (e.KeyValue)
				{
					case (int)Keys.Delete:
						DeleteSelectedServers();
						break;
					case (int)Keys.Insert:
						AddNewServer(BLM_DEFAULT_NEWSERVERNAME);
						break;
				} //switch
			}
			else
			{
				GiveInfoMsg("Cannot add/delete server entries while query is in progress");
			}
		}

		/// <summary>
		/// Renaming a server during a query is refused, because the worker already holds the server
		/// names.
		/// </summary>
		private void lvwServers_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			if(m_DNSBLWorker != null)
			{
				e.CancelEdit = true;
			}
		}

		/// <summary>
		/// Validates a rename. An unchanged or cancelled edit (e.Label null) leaves a placeholder
		/// server unchecked. A new name starting with the placeholder, in any letter case, also
		/// leaves it unchecked. A free name renames the server in the collection and its IP column.
		/// A name used by another row cancels the edit.
		/// </summary>
		private void lvwServers_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			if(e.Label == null)
			{
				//This means that editing ended at the same value that it began
				//Subsequently uncheck server, take it out from the m_ServerInfoColl and remove from display
				string sExistingServerName = lvwServers.Items[e.Item].Text.ToUpper();

				// Unchecking here raises lvwServers_ItemCheck, which grays the row and its IP
				// column.
				if (sExistingServerName.StartsWith(BLM_DEFAULT_NEWSERVERNAME))
				{
					lvwServers.Items[e.Item].Checked = false;
					m_ServerInfoCollection.SetChecked(e.Item, false);
				}

				return;
			}
			else
			{
				//Not acceptable if it is the default server name or if it already exists
				string sNewServerName = e.Label.ToUpper();
				if (sNewServerName.StartsWith(BLM_DEFAULT_NEWSERVERNAME))
				{
					lvwServers.Items[e.Item].Checked = false;
					m_ServerInfoCollection.SetChecked(e.Item, false);
					return;
				}

				//Check for name conflicts with existing server names
				int iServerEx = m_ServerInfoCollection.Find(e.Label);
				// Find returns a negative value when no server has this name, so the rename goes
				// ahead and the settings become dirty.
				if (iServerEx < 0)
				{
					//Mark that the Settings are dirty
					m_bChanged = true;
					SetServerName(e.Item, e.Label);
					return;
				}
				else
				{
					// Finding the same row means the name did not really change, so the edit
					// stands. Finding a different row means a duplicate, so the edit is cancelled.
					if (iServerEx != e.Item)
					{
						UpdateStatusPanels(String.Format("'{0}' already exists.", e.Label));
						e.CancelEdit = true;
					}
				}
			}
		}

		#region Methods associated with automatic version checking
		/// <summary>
		/// Compares the version fetched from the website with this executable's version. If the
		/// remote one is newer and has a download URL, it asks the user; on Yes it opens the URL
		/// and closes the window. Returns true whenever that prompt was shown. Any exception is
		/// swallowed and returns false.
		/// </summary>
		public bool CheckForNewVersion()
		{
			bool bResult = false;
			try
			{
				if (m_LatestVersion.m_iStatus == CMSVersionInfo.CMSVER_SUCCESS)
				{
					string sCurVersion = GetVersionString();
					if ((m_LatestVersion.IsNewerThan(sCurVersion)) && (m_LatestVersion.m_sDownloadURL != null) && (m_LatestVersion.m_sDownloadURL != ""))
					{
						string sVersionPrompt;
						sVersionPrompt = String.Format("The current version of BL-Monitor is {0}.\nA newer version ({1}) was found on Vendorco's website.\n\nWould you like to close BL-Monitor and download it now?", sCurVersion, m_LatestVersion.m_sVersion);
						DialogResult dlgResult = MessageBox.Show(sVersionPrompt, BLM_MSGBOX_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						if (dlgResult == DialogResult.Yes)
						{
							Help.ShowHelpIndex(this, m_LatestVersion.m_sDownloadURL);
							Close();
						}
						bResult = true;
					}
				}
			}
			catch
			{
			}
			return bResult;
		}
		#endregion // Methods associated with update checking

		#region Methods associated with automatic checks for announcements
		/// <summary>
		/// Returns true when the stored date is empty, unparsable, or earlier than today by
		/// calendar date, ignoring the time of day. A value saved earlier today returns false, and
		/// one from yesterday returns true.
		/// </summary>
		public bool IsEarlierThanToday(string sTargetDate)
		{
			bool bEarlier = false;
			DateTime dtToday = DateTime.Now;

			if (sTargetDate != "")
			{
				try 
				{ 
					DateTime dtTDate = Convert.ToDateTime(sTargetDate); 
					if (dtTDate.Date < dtToday.Date)
					{
						bEarlier = true;
					}
				}
				catch
				{
					bEarlier = true;
				}
			}
			else
			{
				bEarlier = true;
			}

			return bEarlier;
		}

		/// <summary>
		/// Offers a newer announcement at most once per calendar day. If the user accepts, it
		/// records the announcement's tag and the current time in the settings, marks them dirty,
		/// opens the page and minimizes the window. Returns true when the prompt was shown, with
		/// the user's answer in Result.
		/// </summary>
		public bool CheckForAnnouncements(ref DialogResult Result)
		{
			bool bResult = false;
			Result = DialogResult.No;

			// The day gate uses m_sLastAnnouncementDisplayed, which is written only when the user
			// chose to view, so declining lets the prompt return on the next start.
			if ((m_LatestVersion.m_iStatus == CMSVersionInfo.CMSVER_SUCCESS) && (IsEarlierThanToday(m_Settings.m_sLastAnnouncementDisplayed)))
			{
				int iTargetIndex = -1;

				if (m_LatestVersion.NewerAnnouncementExists(m_Settings.m_sLastAnnouncementDate, ref iTargetIndex))
				{
					string sVersionPrompt;
					sVersionPrompt = String.Format("A new announcement from Vendorco is available.\nWould you like to view it?");
					Result = MessageBox.Show(sVersionPrompt, BLM_MSGBOX_TITLE, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (Result == DialogResult.Yes)
					{
						m_Settings.m_sLastAnnouncementDate = m_LatestVersion.m_NewsURLs[iTargetIndex].m_sTag;
						m_Settings.m_sLastAnnouncementDisplayed = DateTime.Now.ToString();
						m_bChanged = true;

						ShowHelpURL(m_LatestVersion.m_NewsURLs[iTargetIndex].m_sURL);
						this.WindowState = FormWindowState.Minimized;
					}
					else
					{
						this.WindowState = FormWindowState.Normal;
					}
					bResult = true;
				}
			}
	
			return bResult;
		}

		#endregion

		/// <summary>
		/// Runs on the first layout only. The splash screen is given this form as its owner after a
		/// second's pause and then closed, so the main window comes to the front as the splash
		/// disappears.
		/// </summary>
		private void frmMain_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			if (!m_bLayoutCalled)
			{
				m_bLayoutCalled = true;

				if (SplashScreen.SplashForm != null)
				{
					Thread.Sleep(1000);
					SplashScreen.SplashForm.Owner = this;
				}

				Activate();
				SplashScreen.CloseForm();

				BringToFront();
			}
		}

		/// <summary>
		/// Mails an exported report to the /MAILTO: recipient. The body names the report and lists
		/// every command-line directive that has a value, except /MAILTO:, /RPTID: and any /EXPORT
		/// directive. A failed send is reported through GiveErrorMsg, but the returned status stays
		/// BLMSTAT_SUCCESS. Only a missing recipient yields BLMSTAT_NO_EMAIL.
		/// </summary>
		public int Execute_MailTo(string sRptTitle, string sExportPath)
		{
			int iStat = BLMSTAT_SUCCESS;

			string sTo = g_CmdLineArgs.m_sMailTo;
			if ((sTo != null) && (sTo != ""))
			{
				string sBCC = "<>";

				string sSubject = "BL-Monitor Report";
				string sBody = "The following report was generated by BL-Monitor:\n\n";
				string sNext = String.Format("\t{0}\n\nWith the following directives:\n\n", sRptTitle);
				sBody += sNext;

				int iCount = g_CmdLineArgs.m_CmdLn.m_Directives.GetLength(0);
				// m_Directives and m_Values are parallel arrays, so index iArg pairs a directive
				// with its value.
				for (int iArg = 0; iArg < iCount; iArg ++)
				{
					if (((g_CmdLineArgs.m_CmdLn.m_Values[iArg] != null) & (g_CmdLineArgs.m_CmdLn.m_Values[iArg] != "")))
					{
						string sDirective = g_CmdLineArgs.m_CmdLn.m_Directives[iArg];
						if (sDirective != "/MAILTO:" && sDirective != "/RPTID:" && (sDirective.IndexOf("/EXPORT") == -1))
						{
							sNext = String.Format("\t{0}\t{1}\n", sDirective, g_CmdLineArgs.m_CmdLn.m_Values[iArg]);
							sBody += sNext;
						}
					}
				}

				MailHelper Mess = new MailHelper();
				bool bSent = Mess.MailReport(sBCC, sTo, "", sSubject, sBody, sExportPath);
				if (bSent == false)
				{
					GiveErrorMsg(Mess.m_sError);
				}

			}
			else
			{
				iStat = BLMSTAT_NO_EMAIL;
			}

			return iStat;
		}




		/// <summary>
		/// One My Mail Servers pass over the saved mail servers and master list, then its summary
		/// report is exported and mailed as Execute_MyIPs does.
		/// </summary>
		public int Execute_MyServers()
		{
			ResetMMSWorker();
			// Remembers where the status list ended before the pass. If StartMMS returns early,
			// the lines it added from this point say why.
			int iWhyLine = lvwMyServerSts.Items.Count;
			StartMMS();

			if (m_MMSWorker != null)
			{
				m_MMSWorker.WaitUntilDone();

				// WaitUntilDone returns once the worker thread ends. The loop then keeps pumping
				// messages until a completion handler has run ClearMMSWorker and nulled
				// m_MMSWorker.
				while (m_MMSWorker != null)
				{
					Application.DoEvents();
					Thread.Sleep(100);
				}
				// After a pass that ran, only the last status line is reported; the failure
				// handlers write their error as that line.
				iWhyLine = lvwMyServerSts.Items.Count - 1;
			}

			// StartMMS, finding nothing to query, or the handler of a failed pass said why in the
			// status list.
			if (!m_MMSQryStats.m_bCompleted)
			{
				// Each explanatory line is logged through GiveErrorMsg, which writes to
				// BLMonitor.ERR in an export or mail run. Column 1 holds the message text, next to
				// its timestamp.
				for (; iWhyLine < lvwMyServerSts.Items.Count; iWhyLine++)
				{
					GiveErrorMsg(lvwMyServerSts.Items[iWhyLine].SubItems[1].Text);
				}
				return BLMSTAT_ERROR;
			}

			ReportDlg Rpt = new ReportDlg(this);
			Rpt.PrepRpt_MyMailServersSummary(ref m_Settings.m_MailSvrColl, lvwBlacklistedSvrs.Items, m_MMSQryStats);

			return Execute_ExportAndMail(Rpt, "My Mail Servers");
		}


		/// <summary>
		/// Loads the IPs named by the command line, runs a full My IPs query, waits for it, and
		/// exports and mails the server-status report. The source is "SQL" for the saved SQL
		/// criteria or a file path. If a named file does not exist nothing is loaded here, and any
		/// IPs read in frmMain_Load from the saved IP file are queried instead.
		/// </summary>
		public int Execute_MyIPs()
		{
			int iStat = BLMSTAT_SUCCESS;

			if (g_CmdLineArgs.m_sIPSrc == "")
			{
				iStat = BLMSTAT_IPFILE_NOTSPECIFIED;
			}
			else if (g_CmdLineArgs.m_sIPSrc == "SQL")
			{
				QueryIPsFromSql(m_Settings.m_Criteria);
			}
			else if (File.Exists(g_CmdLineArgs.m_sIPSrc))
			{
				m_iIPCount = ReadIPFile(g_CmdLineArgs.m_sIPSrc);
				ActivateIPColumns();
			}

			if ((iStat == BLMSTAT_SUCCESS) && (lvwIPs.Items.Count > 0) && (lvwServers.CheckedItems.Count > 0))
			{
				// frmMain_Load has just selected the My IPs tab, so this handler takes the
				// StartMIP branch.
				menuQueryStart_Click(null, null);

				m_DNSBLWorker.WaitUntilDone();

				// As in Execute_MyServers, messages are pumped until a completion handler has
				// nulled m_DNSBLWorker, so its final updates reach the lists before the report is
				// built.
				while (m_DNSBLWorker != null)
				{
					Application.DoEvents();
					Thread.Sleep(100);
				}

				ReportDlg Rpt = new ReportDlg(this);
				Rpt.PrepRpt_ServerStatus(m_ServerInfoCollection, m_QryStats);

				iStat = Execute_ExportAndMail(Rpt, "My IPs");
			}
			
			return iStat;
		}

		/// <summary>
		/// Exports the prepared report to the /EXPORT...: file and mails it with /MAILTO:.
		/// </summary>
		private int Execute_ExportAndMail(ReportDlg Rpt, string sRptTitle)
		{
			// Exports the prepared report in the format chosen on the command line (HTML, RTF or
			// XLS, with PDF otherwise). When mailing is requested it then mails the file. A
			// generated temporary export file is deleted only after Execute_MailTo returns
			// success.
			int iStat = BLMSTAT_SUCCESS;

			string sExportPath = "";
			bool bTempCreated = false;
			// With no export file named, a temporary path is generated and marked for deletion
			// after mailing.
			if (g_CmdLineArgs.m_iExportType == PrintableListView.ExportType.BLM_NONE_TMP)
			{
				sExportPath = g_CmdLineArgs.GenerateExportPath();
				bTempCreated = true;
			}
			else
			{
				sExportPath = g_CmdLineArgs.m_sExportPath;
			}

			switch (g_CmdLineArgs.m_iExportType)
			{
				case PrintableListView.ExportType.BLM_HTML:
					Rpt.ExportTo_HTML(sExportPath, false, false);
				break;
				case PrintableListView.ExportType.BLM_RTF:
					Rpt.ExportTo_RTF(sExportPath);
				break;
				case PrintableListView.ExportType.BLM_XLS:
					Rpt.ExportTo_XLS(sExportPath);
				break;
				default:
					Rpt.ExportTo_PDF(sExportPath);
					break;
			}

			if (g_CmdLineArgs.m_bMailing)
			{
				iStat = Execute_MailTo(sRptTitle, sExportPath);
				if (iStat == BLMSTAT_SUCCESS)
				{
					if (bTempCreated)
					{
						File.Delete(sExportPath);
					}
				}
			}

			return iStat;
		}

		/// <summary>
		/// The report id from the command line picks the run. Any id other than the My Mail Servers
		/// one, including an unknown id, runs the My IPs report.
		/// </summary>
		public int ExecuteCmdLineArgs()
		{
			int iStat = BLMSTAT_SUCCESS;

			switch(g_CmdLineArgs.m_iRptID)
			{
				case(PrintableListView.PrintPrevFmt.PPF_MY_MAILSERVERS):
					iStat = Execute_MyServers();
					break;
				case(PrintableListView.PrintPrevFmt.PPF_MY_IPS):
				default:
					iStat = Execute_MyIPs();
					break;
			}

			return iStat;
		}


		/// <summary>
		/// Applies the feature set to the interface. It sets the free or PRO title, shows SMTP-log
		/// loading only when allowed, shows registration items only in the free mode and support
		/// only in the paid mode, and starts or stops the ad browsers and their timer flag. It ends
		/// by refreshing the toolbar enable state.
		/// </summary>
		public void SetFeatures()
		{
			Text = (m_FSet.IsFree) ? BLM_TITLE : BLM_TITLE_PRO;

			//handle 'BestComboReport' button
			tbtnPreviewBestComboRpt.Visible = true;

			//handle 'CommonIPReport' button
			tbtnPreviewMatrixRpt.Visible = true;

			//handle 'Load IP list from Smtp Log' menu
			menuFileLoadIPFromSmtpLog.Visible = m_FSet.Has(BLMFeature.FS_ALLOW_EXLOGEXTRACTION);

			//handle SummaryReport view
			tbtnPreviewMMSSummaryRpt.Visible = true;

			//add settings button
			tbtnMIPSettings.Visible = true;
			tbtnMMSSettings.Visible = true;

			menuRegisterSeparator.Visible = m_FSet.IsFree;
			menuRegister.Visible = m_FSet.IsFree;
			menuUpgrade.Visible = m_FSet.IsFree;

			menuSupportSeparator.Visible = !m_FSet.IsFree;
			menuHelpSupport.Visible = !m_FSet.IsFree;

			// When ads are off, their panels are hidden, the timer stops refreshing them, and both
			// browsers stop loading.
			bool bShowAds = m_FSet.Has(BLMFeature.FS_SHOW_ADS);

			pnlIEBase.Visible = bShowAds;
			pnlMyMailServersIEBase.Visible = bShowAds;

			if (bShowAds)
			{
				AddTimerActions(TimerActions.TMRACT_AD_REFRESH);
			}
			else
			{
				DelTimerActions(TimerActions.TMRACT_AD_REFRESH);
				webMyIPs.Stop();
				webMyMailServers.Stop();
			}

			ConfigureTBar();
		}

		/// <summary>
		/// Returns the ad URL from the version information. When that is empty, it returns the
		/// local default ad. In a paid mode with a registered e-mail address, "?id=" followed by
		/// that address is appended to a non-empty URL.
		/// </summary>
		public string GetAdvURL()
		{
			string sURL = "";

			//used for debugging purposes
			if (m_Settings.m_bUseInternalWeb)
			{
				sURL = sURL.ToUpper().Replace("WWW.VENDOR.EXAMPLE", "192.168.0.72/CMSWebdev4");
			}
			else
			{
				sURL = m_LatestVersion.m_AdvURL.m_sURL;
			}

			if (sURL == "")
			{
				sURL = GetDefaultAd();
			}
			else
			{
				if (!m_FSet.IsFree && (m_Settings.m_sRegisteredEmail != ""))
				{
					sURL += "?id=";
					sURL += m_Settings.m_sRegisteredEmail;
				}
			}	
			return sURL;
		}

		/// <summary>
		/// Builds the lists and then branches. Export and mail runs hide the window, execute the
		/// report and post a close. Interactive runs check the website for a newer version and
		/// announcements, point both ad browsers at their first page, and log when the next My Mail
		/// Servers pass is due.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			//hack to show adbrowser
			tabMain.SelectedTab = pgMyServers;
			tabMain.SelectedTab = pgMyIPs;
			SetFeatures();

			bool bNoUI = g_CmdLineArgs.m_bExporting || g_CmdLineArgs.m_bMailing;
			if (bNoUI)
			{
				Hide();
			}
			else
			{
				//Display this message only if a GUI is is being launched
				SplashScreen.SetStatus("Setting up lists...");
				Thread.Sleep(m_FSet.Limit(BLMFeature.FS_SPLASH_LISTSETUPSLEEP));
			}

			// The server headers must exist before any server row is added, and every server row
			// must exist before CreateIPListHeaders makes one IP column per server.
			CreateServerListHeaders();

			// With no saved DNSBL list, the seven built-in servers are used.
			if (m_Settings.m_DNSBLArr == null || m_Settings.m_DNSBLArr.GetLength(0) == 0)
			{
				//add default settings
				AddDefaultServerItems();
			}
			else
			{
				AddServerItemsFromArray();
			}

			CreateIPListHeaders();

			// The saved IP file is loaded after the IP headers exist, so each row's cell count
			// matches the columns.
			if (m_Settings.m_sIPFilePath != null && m_Settings.m_sIPFilePath != "")
			{
				m_iIPCount = ReadIPFile(m_Settings.m_sIPFilePath);
				ActivateIPColumns();
			}

			bool bOkToStart = OkToEnableMIPQueryStart();
			EnableQueryButtons("tbtnQueryStart", bOkToStart);

			CreateMyServerHeaders();
			// The status list of My Mail Servers is given a limit of 5000 through SetLimit.
			lvwMyServerSts.SetLimit(5000);

			//check if command line arguments were passed, if so, do not display the gui
			//for security reasons, /MAILTO, or /EXPORT required to execute BLMonitor

			if (bNoUI)
			{
				// Export and mail runs execute the requested report and then close, with no user
				// interaction; a failure goes to the error log. The close is posted, as a form
				// can't close while it is being created.
				try
				{
					ExecuteCmdLineArgs();
				}
				catch(Exception ex)
				{
					GiveErrorMsg(ex.Message);
				}
				BeginInvoke(new MethodInvoker(Close));
			}
			else
			{
				// Interactive start-up from here on.
				Activate();
				BringToFront();
				m_bStartUpDefaultAd = false;

				DialogResult Result;

				string sVersionInfoURL = m_FSet.Value(BLMFeature.FS_VERSIONINFO_URL);
				// The version check only runs when the version information downloads. If a newer
				// version is offered, the announcement check is skipped for this start-up.
				if (m_LatestVersion.GetFromWebsite(sVersionInfoURL, 5000))
				{
					if (!CheckForNewVersion())
					{
						Result = DialogResult.No;
						if (CheckForAnnouncements(ref Result))
						{
							if (Result == DialogResult.Yes)
							{
								m_bStartUpDefaultAd = true;
							}
						}
					}
				}
				else
				{
					//website unreachable
					if (m_LatestVersion.m_iStatus == CMSVersionInfo.CMSVER_WEBTIMEOUT)
					{
						GiveWarningMsg("BLMonitor detected a possible problem with your Internet connection.\r\nPlease verify that this machine is connected to the Internet before\r\nproceeding with a query.");
						UpdateStatusPanels("There may be a problem with your Internet connection");
					}
				}

				// Accepting an announcement starts the browsers on the local default ad;
				// RefreshAds switches to the real ad later.
				string sDefaultURL = (m_bStartUpDefaultAd) ? GetDefaultAd() : GetAdvURL();
				webMyIPs.Url = sDefaultURL;
				webMyMailServers.Url = sDefaultURL;

				//turn off context-menus for ad browsers
				webMyIPs.ContextMenu = new ContextMenu();
				webMyMailServers.ContextMenu = new ContextMenu();

				// Writes the time of the next scheduled pass into the status list and enables or
				// disables the MMS buttons depending on whether any mail servers are configured.
				LogNextMMSStartTime();
			}

			mainTimer.Enabled = true;
		}
		
		/// <summary>
		/// Posts the run's start and end times, formatted as yyyy/MM/dd HH:mm:ss with each space
		/// written as %20. The post is made through WebHelper.Post, which is given 5000 as its
		/// second argument.
		/// </summary>
		public void WebPostAdWdwDurationInfo()
		{
			m_dtAppEnd = DateTime.Now;

			string sStart = m_dtAppStart.ToString("yyyy/MM/dd HH:mm:ss");
			string sEnd = m_dtAppEnd.ToString("yyyy/MM/dd HH:mm:ss");
			sStart = sStart.Replace(" ", "%20");
			sEnd = sEnd.Replace(" ", "%20");

			string sPostInfoURL = "http://www.vendor.example/BLM/a/BLMRunStat.asp?op={0}&cl={1}";
			string sURL = String.Format(sPostInfoURL, sStart, sEnd);
			WebHelper.Post(sURL, 5000);
		}

		/// <summary>
		/// Shutdown order matters. The run duration is posted first, then the timer is stopped so
		/// no scheduled pass can start, then each running worker is cancelled and waited for with
		/// m_bClosing set so its late callbacks stop updating controls. Settings are written only
		/// when dirty. The farewell splash is shown only in interactive runs.
		/// </summary>
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

			bool bNoUI = g_CmdLineArgs.m_bExporting || g_CmdLineArgs.m_bMailing;

			//determine if access ends
			bool bNotify_MustBePaid = m_FSet.IsFree;
			// The duration is posted in the free mode, and in a paid mode unless the sponsor
			// window is hidden.
			if ((!m_FSet.IsFree) && (!m_Settings.m_bHideSponsorWdw))
			{
				bNotify_MustBePaid = true;
			}

			//Post stats information
			if (bNotify_MustBePaid)
			{
				WebPostAdWdwDurationInfo();
			}

			mainTimer.Enabled = false;

			// m_bClosing is raised before cancelling, so callbacks still queued from the worker
			// return without touching the lists.
			if (m_DNSBLWorker != null)
			{
				m_bClosing = true;
				ShowStatusDlg("Stopping queries, please wait...");
				UpdateStatusPanels("Stopping...");

				m_DNSBLWorker.CancelAndWait();
				HideStatusDlg();
			}

			if(m_MMSWorker != null)
			{
				m_bClosing = true;
				ShowStatusDlg("Stopping My Mail Server queries...");
				UpdateStatusPanels("Stopping My Mail Server queries...");
				lvwMyServerSts.AddTSText("Stopping My Mail Server queries...", Color.Blue);
				m_MMSWorker.CancelAndWait();
				HideStatusDlg();
			}

			if (m_BCWorker != null)
			{
				m_bClosing = true;
				m_BCWorker.CancelAndWait();
			}

			UpdateStatusPanels("Shutting down, please wait...");

			stsPanelAnimation.StopAnimation();

			if (!bNoUI)
			{
				SplashScreen.ShowSplashScreen();
				Application.DoEvents();
				SplashScreen.SetStatus("Thank you for using BL-Monitor!");

				ShowStatusDlg("Shutting down, please wait...");
				Thread.Sleep(m_FSet.Limit(BLMFeature.FS_SPLASH_CLOSINGSLEEP));
			}
	    
			// Saves the DNSBL list and any other changed settings only when something marked them
			// dirty during the run.
			if (m_bChanged)
			{
				WriteSettings();
			}
	    
			if ((!bNoUI) && (!SplashScreen.IsClosed()))
			{
				Hide();
				SplashScreen.CloseForm();
				Thread.Sleep(m_FSet.Limit(BLMFeature.FS_SPLASH_CLOSESLEEP));
			}

			HideStatusDlg();
		}

		/// <summary>
		/// Information and warning boxes are dropped entirely in export or mail runs, which have no
		/// user to dismiss them.
		/// </summary>
		public void GiveInfoMsg(string sInfo)
		{
			if ((!g_CmdLineArgs.m_bExporting) && (!g_CmdLineArgs.m_bMailing))
			{
				MessageBox.Show(sInfo, frmMain.BLM_MSGBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		public void GiveWarningMsg(string sWarning)
		{
			if ((!g_CmdLineArgs.m_bExporting) && (!g_CmdLineArgs.m_bMailing))
			{
				MessageBox.Show(sWarning, frmMain.BLM_MSGBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// In export or mail runs an error goes to the log file instead of a message box, so a
		/// headless run never blocks on a dialog.
		/// </summary>
		public void GiveErrorMsg(string sText)
		{
			if ((g_CmdLineArgs.m_bExporting) || (g_CmdLineArgs.m_bMailing))
			{
				GiveErrorMsgS(sText);
				return;
			}
			MessageBox.Show(sText, frmMain.BLM_MSGBOX_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Appends a separator line and a timestamped message to BLMonitor.ERR in the data folder,
		/// creating the file if it does not exist. It is static so Main can use it before any form
		/// exists.
		/// </summary>
		public static void GiveErrorMsgS(string sText)
		{
			string sErrLogPath = String.Format("{0}\\BLMonitor.ERR", g_sDataPath);

			StreamWriter sw = File.AppendText(sErrLogPath);
			sw.WriteLine("---------------------------------------------------------------------------");
			sw.WriteLine("{0}: {1}", DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), sText);
			sw.Flush();
			sw.Close();
		}

		/// <summary>
		/// The configuration must be read before the feature set is built from it. The DNSBL and
		/// mail server lists are then trimmed to the feature limits, the master DNSBL list is
		/// reloaded (which needs m_FSet), and finally the connection string is generated for
		/// InitializeConnection.
		/// </summary>
		public void ReadSettings()
		{
			m_sConfigPath = GetConfigPath();
			m_Settings.ReadConfig(m_sConfigPath);

			m_FSet = new FeatureSet(m_Settings);

			//reset server list, internally enforcing minimum and maximum caps in the number of DNSBLs
			int iCountLimit = m_FSet.Limit(BLMFeature.FS_MAXMIP_DNSBLS);
			m_Settings.EnforceMIP_DNSBLCount(iCountLimit);

			iCountLimit = m_FSet.Limit(BLMFeature.FS_MAXMMS_MAILSERVERS);
			m_Settings.EnforceMMS_MailServerCount(iCountLimit);

			//re-read in the master DNSBL list
			ReadMasterDNSBLCollection();

			//build connection string to the database
			m_Settings.m_ConnSettings.m_sConnectionString = SettingsDlg.GenerateConnectionString(m_Settings.m_ConnSettings);
		}


		/// <summary>
		/// Converts the server list back into the saved "flag + name" strings in current row order,
		/// then writes the XML. A write failure is logged rather than shown, since it runs while
		/// closing.
		/// </summary>
		public void WriteSettings()
		{
			//save to XML using .NET libraries
			m_sConfigPath = GetConfigPath();

			int iCount = 0;
			m_Settings.m_DNSBLArr = new string[m_ServerInfoCollection.Count];
			foreach(ServerInfo EachServer in m_ServerInfoCollection)
			{
				// A checked server "bl.example.org" is saved as "1bl.example.org";
				// AddServerItemsFromArray reverses this on the next start.
				m_Settings.m_DNSBLArr[iCount] = String.Format("{0}{1}", ((EachServer.m_bChecked) ? "1" : "0"), EachServer.m_sServer);
				iCount ++;
			}

			bool bSuccess = m_Settings.WriteConfig(m_sConfigPath);
			if (!bSuccess)
			{
				GiveErrorMsgS(m_Settings.m_sError);
			}
		}

		/// <summary>
		/// Switches the toolbar between start and stop. For the My IPs buttons, "tbtnQueryStart"
		/// with true shows an enabled start button, while with false it hides start and shows stop,
		/// but both are disabled. The My Mail Servers cases always enable both buttons and only
		/// swap which one is visible.
		/// </summary>
		public void EnableQueryButtons(string sBtnName, bool bEnable)
		{
			switch(sBtnName)
			{
				case "tbtnQueryStart":
					tbtnQueryStart.Enabled = bEnable;
					tbtnQueryStop.Enabled = bEnable;
					tbtnQueryStart.Visible = bEnable;
					tbtnQueryStop.Visible = !bEnable;
					break;

				case "tbtnQueryStop":
					tbtnQueryStart.Enabled = bEnable;
					tbtnQueryStop.Enabled = bEnable;
					tbtnQueryStart.Visible = !bEnable;
					tbtnQueryStop.Visible = bEnable;
					break;

				case "tbtnMMSQueryStart":
					tbtnMMSQueryStart.Enabled = true;
					tbtnMMSQueryStop.Enabled = true;
					tbtnMMSQueryStart.Visible = bEnable;
					tbtnMMSQueryStop.Visible = (!bEnable);
					break;

				case "tbtnMMSQueryStop":
					tbtnMMSQueryStart.Enabled = true;
					tbtnMMSQueryStop.Enabled = true;
					tbtnMMSQueryStart.Visible = (!bEnable);
					tbtnMMSQueryStop.Visible = bEnable;
					break;

				// Enables or disables both MMS buttons without changing which one is visible.
				case "MMSQuery":
					tbtnMMSQueryStart.Enabled = bEnable;
					tbtnMMSQueryStop.Enabled = bEnable;
					break;
			}
		}

		public void EnableMyIPsPreviewRptButtons(bool bEnable)
		{
			tbtnPreviewBestComboRpt.Enabled = bEnable;
			tbtnPreviewMatrixRpt.Enabled = bEnable;
		}

		public void EnableMMSPreviewRptButtons(bool bEnable)
		{
			tbtnPreviewMMSSummaryRpt.Enabled = bEnable;
		}

		/// <summary>
		/// Builds the status text after an IP load. The unlimited setting takes precedence;
		/// otherwise reaching the feature limit is reported as "max reached". For example, file
		/// ips.txt with 500 IPs loaded at a limit of 500 and 3 duplicates excluded gives "ips.txt
		/// loaded (500 max reached, 3 duplicates excluded)".
		/// </summary>
		public string StatusPanelText_IPLoadCount(string sPath, int iCount, int iDuplicates)
		{
			string sText = "";
			int iMaxCount = m_FSet.Limit(BLMFeature.FS_MAXMIP_IPS);

			bool bExcludeDups = m_FSet.Has(BLMFeature.FS_EXCLUDE_DUPLICATEIPS);

			// The word is "duplicate" only for exactly one; it reads "excluded" or "found"
			// depending on whether duplicates are dropped.
			string sDupExMatrix = String.Format("{0} {1} {2}", iDuplicates, ((iDuplicates > 1) ? "duplicates" : "duplicate"),
				(bExcludeDups) ? "excluded" : "found");

			string sFilename = Path.GetFileName(sPath);

			if (m_Settings.m_bUnlimitedIPs)
			{
				if (iDuplicates > 0)
				{
					sText = String.Format("{0} loaded ({1} IPs obtained, {2}) (UNLIMITED VERSION)", sFilename, iCount, sDupExMatrix);
				}
				else
				{
					sText = String.Format("{0} loaded ({1} IPs obtained) (UNLIMITED VERSION)", sFilename, iCount);
				}
			}
			else if (iCount >= iMaxCount)
			{
				if (iDuplicates > 0)
				{
					sText = String.Format("{0} loaded ({1} max reached, {2})", sFilename, iCount, sDupExMatrix);
				}
				else
				{
					sText = String.Format("{0} loaded ({1} max reached)", sFilename, iCount);
				}
			}
			else
			{
				if (iDuplicates > 0)
				{
					sText = String.Format("{0} loaded ({1} IPs obtained, {2})", sFilename, iCount, sDupExMatrix);
				}
				else
				{
					sText = String.Format("{0} loaded ({1} IPs obtained)", sFilename, iCount);
				}
			}

			return sText;
		}

		/// <summary>
		/// Returns false with the unlimited setting; otherwise true once the count reaches the
		/// feature limit. A limit of 500 stops loading after the 500th accepted IP.
		/// </summary>
		public bool IPLoadLimitReached(int iEntries)
		{
			bool bLimitReached = false;

			if (m_Settings.m_bUnlimitedIPs)
			{
				return false;
			}
			
			if (iEntries >= m_FSet.Limit(BLMFeature.FS_MAXMIP_IPS))
			{
				bLimitReached = true;
			}

			return bLimitReached;
		}

		/// <summary>
		/// Settings buttons on both tabs are disabled while a My IPs query runs and re-enabled once
		/// its worker is cleared.
		/// </summary>
		public void ConfigureTBar()
		{
			if (m_DNSBLWorker == null)
			{
				tbtnMIPSettings.Enabled = true;
				tbtnMMSSettings.Enabled = true;
			}
			else
			{
				tbtnMIPSettings.Enabled = false;
				tbtnMMSSettings.Enabled = false;
			}
		}

		/// <summary>
		/// Replaces the IP list with the valid addresses from a text file, stopping at the load
		/// limit. Blank lines and lines starting with '#' are skipped, and spaces inside a line are
		/// removed. Duplicates are counted, and dropped only when the feature set says so. Returns
		/// the number of rows added.
		/// </summary>
		public int ReadIPFile(string sPath)
		{
			int iIPLoaded = 0;
			int iDups = 0;

			string sText = "";
			string sNext = null;

			// A new IP list invalidates earlier statistics and the report buttons.
			m_QryStats.Reset();

			//mark that the data is not logically valid anymore
			EnableMyIPsPreviewRptButtons(false);

			try
			{
				//check date of last write on IP list file
				DateTime LastWrite = File.GetLastWriteTime(sPath);

				// The last write time is taken before reading, for the age warning below.
				StreamReader sReadIPs = File.OpenText(sPath);

				ShowStatusDlg("Loading IPs from file...");

				lvwIPs.BeginUpdate();
				lvwIPs.Items.Clear();
				m_ServerInfoCollection.ClearIPs();

				// The limit is checked before each read, so with a limit of 500 the 501st valid
				// line is never read.
				while((!IPLoadLimitReached(iIPLoaded)) && ((sNext = sReadIPs.ReadLine()) != null))
				{
					sNext = sNext.Trim();
					if (sNext != "" && sNext[0] != '#')
					{
						sNext = sNext.Replace(" ", "");
						// Fifteen characters is the longest dotted IPv4 form (four three-digit
						// parts and three dots). Longer lines are rejected before IsValidIP is
						// called.
						if ((sNext.Length <= 15) && SmtpHelper.IsValidIP(sNext))
						{
							bool bGoAhead = true;
							bool bDupFlag = false;

							if (m_ServerInfoCollection.IPExists(sNext))
							{
								iDups ++;
								bDupFlag = true;
							}

							// A duplicate always counts toward the duplicate total, but it is
							// added as another row unless duplicate exclusion is a feature.
							if ((bDupFlag) && (m_FSet.Has(BLMFeature.FS_EXCLUDE_DUPLICATEIPS)))
							{
								bGoAhead = false;
							}
							
							if ((bGoAhead) && (AddIPItem(sNext) != null))
							{
								iIPLoaded ++;
							}
						}
					}
				}
				lvwIPs.EndUpdate();
				sReadIPs.Close();

				HideStatusDlg();
	
				sText = StatusPanelText_IPLoadCount(sPath, iIPLoaded, iDups);

				//check date of last write on IP list file
				DateTime Now = DateTime.Now;
				// Age is measured from the file's last write to now; anything older than
				// BLM_OLDIPS_DAYSTHRESHOLD days gets a warning.
				if (((Now - LastWrite).TotalDays) > frmMain.BLM_OLDIPS_DAYSTHRESHOLD)
				{
					string sPrompt = String.Format("WARNING:\n\nThe IP file you are using is older than {0} days which may not\naccurately show DNSBL server effectiveness.  You need to test\nwith a more current list from your email filtering product or service.\n", frmMain.BLM_OLDIPS_DAYSTHRESHOLD);
					GiveWarningMsg(sPrompt);
				}
			}
			catch(Exception e)
			{
				// A failure leaves whatever rows were added before it, and the status bar shows
				// the error text.
				sText = String.Format("Failed to load {0} ({1})", sPath, e.Message);
				GiveErrorMsg(sText);
			}

			UpdateStatusPanels(sText);

			// The start button is re-evaluated only when something was loaded.
			if (iIPLoaded > 0)
			{
				bool bOkToStart = OkToEnableMIPQueryStart();
				EnableQueryButtons("tbtnQueryStart", bOkToStart);
			}

			return iIPLoaded;
		}

		/// <summary>
		/// Callback for each parsed SMTP log line; sDataArr[0] holds the field requested by
		/// ReadSmtpLogFile. Returning false stops processing of the log. It returns false only once
		/// the accepted count reaches the load limit; lines without a valid address are skipped and
		/// processing continues.
		/// </summary>
		public bool AnalyzeSmtpLogLine(string[] sDataArr)
		{
			bool bContinue = true;

			// A "-" value marks an empty field in the log, so the line is skipped and reading
			// continues.
			if (sDataArr[0] == "-" || sDataArr[0] == null)
			{
				return true;
			}

			if (SmtpHelper.IsValidIP(sDataArr[0]))
			{
				bool bGoAhead = true;
				bool bDupFlag = false;

				if (m_ServerInfoCollection.IPExists(sDataArr[0]))
				{
					m_iSmtpLogEntriesDuplicated ++;
					bDupFlag = true;
				}

				if ((bDupFlag) && (m_FSet.Has(BLMFeature.FS_EXCLUDE_DUPLICATEIPS)))
				{
					bGoAhead = false;
				}
							
				if ((bGoAhead) && (AddIPItem(sDataArr[0]) != null))
				{
					m_iSmtpLogEntries ++;
				}

				//stop once the IP load limit has been reached
				if (IPLoadLimitReached(m_iSmtpLogEntries))
				{
					// The limit is checked after each accepted line, so processing stops right
					// after the last allowed IP.
					bContinue = false;
				}
			}

			return bContinue;
		}

		/// <summary>
		/// Replaces the IP list with client addresses from an Exchange or IIS log. The "c-ip" field
		/// of each entry is passed to AnalyzeSmtpLogLine, which counts accepted and duplicate
		/// addresses in the member counters. Returns how many were loaded.
		/// </summary>
		public int ReadSmtpLogFile(string sPath)
		{
			string sText = "";

			m_QryStats.Reset();

			//mark that the data is not logically valid anymore
			EnableMyIPsPreviewRptButtons(false);

			m_iSmtpLogEntries = 0;
			m_iSmtpLogEntriesDuplicated = 0;

			ShowStatusDlg("Processing Smtp Log file...");

			lvwIPs.BeginUpdate();
			lvwIPs.Items.Clear();
			m_ServerInfoCollection.ClearIPs();

			try
			{
				AnalyzeLogDelegate ExtractIP = new AnalyzeLogDelegate(AnalyzeSmtpLogLine);
				SmtpLogHelper ExchangeLog = new SmtpLogHelper(ExtractIP);
				// "c-ip" is the client IP field name of the W3C extended log format.
				ExchangeLog.ProcessSmtpLog(sPath, "c-ip");

				sText = StatusPanelText_IPLoadCount(sPath, m_iSmtpLogEntries, m_iSmtpLogEntriesDuplicated);
			}
			catch(Exception e)
			{
				sText = String.Format("Failed to load {0} ({1})", sPath, e.Message);
				GiveErrorMsg(sText);
				UpdateStatusPanels(sText);
			}

			lvwIPs.EndUpdate();

			HideStatusDlg();
			UpdateStatusPanels(sText);

			if (m_iSmtpLogEntries > 0)
			{
				bool bOkToStart = OkToEnableMIPQueryStart();
				EnableQueryButtons("tbtnQueryStart", bOkToStart);
			}

			return m_iSmtpLogEntries;
		}

		public void ClearDNSBLWorker()
		{
			m_DNSBLWorker = null;
			ConfigureTBar();
		}

		/// <summary>
		/// Starts a My IPs query. It clears earlier per-IP results and server scores, then hands
		/// the worker the names of the checked servers in row order and every IP in the list. The
		/// position of a server in that array is its position in each timing string the worker
		/// returns. It does nothing if a query is already running.
		/// </summary>
		public void StartMIP()
		{
			ClearIPTimingColumns();

			//Zero out server stats (leftover results were skewing the average scores)
			ClearServerInfoScores();

			if (m_DNSBLWorker == null)
			{
				EnableQueryButtons("tbtnQueryStop", true);

				EnableMyIPsPreviewRptButtons(false);

				UpdateStatusPanels("Creating list of servers...");
				// The order of CheckedItems is the order the callbacks use: timing entry i belongs
				// to CheckedItems[i].
				int iTotalServers = lvwServers.CheckedItems.Count;
				string[] sSrvArr = new string[iTotalServers];

				for(int iCount = 0; iCount < iTotalServers; iCount++)
				{
					sSrvArr[iCount] = lvwServers.CheckedItems[iCount].Text;
				}

				UpdateStatusPanels("Creating list of IPs...");
				int iTotalIP = lvwIPs.Items.Count;
				string[] sIPArr = new string[iTotalIP];
				for(int iCount = 0; iCount < iTotalIP; iCount++)
				{
					// Sub-item 1 of each row is the IP address; sub-item 0 is only the row number.
					sIPArr[iCount] = lvwIPs.Items[iCount].SubItems[1].Text;
				}

				UpdateStatusPanels("Setting up worker thread...");

				m_DNSBLWorker = new DNSBLWorker(this, sSrvArr, sIPArr);

				// Completion, cancel and failure each end in ClearDNSBLWorker, which nulls
				// m_DNSBLWorker, re-enables settings and unblocks server list editing.
				m_DNSBLWorker.Completed += new EventHandler(Query_Completed);
				m_DNSBLWorker.Cancelled += new EventHandler(Query_Cancelled);
				m_DNSBLWorker.Failed += new ThreadExceptionEventHandler(Query_Failed);

				m_DNSBLWorker.QryDoneCallBack			+= new DNSBLWorker.QryDoneDelegate(Query_Done);
				m_DNSBLWorker.UpdStatusCallBack			+= new DNSBLWorker.UpdStatusDelegate(Query_UpdStatus);
				m_DNSBLWorker.UpdIPStartCallBack		+= new DNSBLWorker.UpdIPStartDelegate(Query_UpdIPStart);
				m_DNSBLWorker.UpdIPItemCallBack			+= new DNSBLWorker.UpdIPItemDelegate(Query_UpdIPItem);
				m_DNSBLWorker.UpdServerItemsCallBack	+= new DNSBLWorker.UpdServerItemsDelegate(Query_UpdServerItems);
				m_DNSBLWorker.PrRBLExceptionCallBack	+= new DNSBLWorker.PrRBLExceptionDelegate(Query_PrRBLException);

				ConfigureTBar();

				m_QryStats.Reset();
				// Statistics are reset and their start time recorded just before the worker
				// starts, so Started and Duration cover only the query.
				m_QryStats.Start();

				m_DNSBLWorker.Start();
			}
		}

		/// <summary>
		/// Query_Done, not this handler, updates statistics and buttons.
		/// </summary>
		private void Query_Completed(object oSender, EventArgs E)
		{
			ClearDNSBLWorker();
		}

		private void Query_Cancelled(object oSender, EventArgs E)
		{
			ClearDNSBLWorker();
			UpdateStatusPanels("Cancelled");
		}

		private void Query_Failed(object oSender, ThreadExceptionEventArgs E)
		{
			ClearDNSBLWorker();
			string sError = String.Format("Error ({0}): {1}", E.Exception.GetType().ToString(), E.Exception.Message);
			UpdateStatusPanels(sError);
		}

		private void Query_PrRBLException(string sText)
		{
			ClearDNSBLWorker();
			UpdateStatusPanels(sText);
		}

		/// <summary>
		/// Final callback of a My IPs query. It stops the statistics with the number of IPs
		/// processed, shows a summary, re-enables the start and report buttons, starts the
		/// best-combination computation when allowed, and in interactive runs shows any issues
		/// found.
		/// </summary>
		private void Query_Done(string sSummary)
		{
			ClearDNSBLWorker();
			// m_iCurrentIPIndex is the index of the last IP reported, so adding one gives the
			// processed count; for example, after the 200th IP it holds 199.
			m_QryStats.Stop(m_iCurrentIPIndex + 1);

			string sSummSrc = "{0}  IPs:{1},    Started:{2},    Duration:{3},    AvgQueryTime:{4}s,    Blacklisted:{5} ({6}%)";
			// The blacklisted share is the number of IPs listed anywhere, over all IPs processed;
			// 40 of 200 shows "20.0".
			string sMsg = String.Format(sSummSrc, sSummary, m_QryStats.m_iTotalIPs, m_QryStats.m_dtStart.ToString(),
				m_QryStats.m_sDuration, m_QryStats.m_fAvgQryTime.ToString("F03"), m_QryStats.m_iBlacklistCount, 
				((float)(m_QryStats.m_iBlacklistCount * 100.0f)/(float)m_QryStats.m_iTotalIPs).ToString("F01"));

			UpdateStatusPanels(sMsg);
			EnableQueryButtons("tbtnQueryStart", true);

			EnableMyIPsPreviewRptButtons(true);

			if (m_FSet.Has(BLMFeature.FS_ALLOW_BCREPORT))
			{
				StartBC();
			}

			AnalyzeQueries Prognosis = new AnalyzeQueries(m_ServerInfoCollection);
			Prognosis.Analyze();
			
			// Only when the GUI runs: an export or mail run has no user to close the box.
			if (Prognosis.HasIssues && (!g_CmdLineArgs.m_bExporting) && (!g_CmdLineArgs.m_bMailing))
			{
				ConclusionDlg Rem = new ConclusionDlg();
				Rem.SetAQ(Prognosis);
				Rem.ShowDialog();
			}
		}
		
		private void Query_UpdStatus(string sStatus)
		{
			UpdateStatusPanels(sStatus);
		}

		/// <summary>
		/// Shows progress as the worker begins an IP. The running share is blacklisted IPs over IPs
		/// begun so far; at index 9 (the 10th IP) with 3 listed it shows "Qry #10/… Blacklisted:3
		/// (30.0%)".
		/// </summary>
		private void Query_UpdIPStart(int iIPIndex)
		{
			string sIP = lvwIPs.Items[iIPIndex].SubItems[1].Text;
			int iTotalIP = lvwIPs.Items.Count;

			string sSpecific = "Qry #{0}/{1}: {2}    Blacklisted:{3} ({4}%)";
			string sMsg = String.Format(sSpecific, iIPIndex + 1, iTotalIP, sIP, m_QryStats.m_iBlacklistCount,
				((float)(m_QryStats.m_iBlacklistCount * 100.0f)/(float)(iIPIndex+1.0f)).ToString("F01"));

			UpdateStatusPanels(sMsg);
		}


		/// <summary>
		/// Applies one IP's results. sTiming holds one comma-separated entry per checked server, in
		/// checked order. Each entry is parsed, stored in that server's statistics, and painted in
		/// the server's cell: listed ('+') in yellow on black, unlisted ('-' or '!') in blue, '~'
		/// entries as "~~", and anything else as "---". The last lookup text goes in the final
		/// column.
		/// </summary>
		public void Query_UpdIPItem(int iItemIndex, string sInfo, string sTiming)
		{
			if (m_bClosing)
			{
				//just stop updating, any other tasks are handled in the main app
				return;
			}

			// An empty timing string carries no results, so nothing is updated, including the
			// last-info column.
			if (sTiming == "")
			{
				return;
			}

			char[] sep = { ',' };
			string[] Arr = sTiming.Split(sep);

			int iTotalTimings = Arr.GetLength(0);
			int iCount = 0;
			bool bIsBlkListResult = false;

			// Stored before parsing, so Query_Done counts this IP even if one entry fails.
			m_iCurrentIPIndex = iItemIndex;

			try
			{

				m_ServerInfoCollection.UpdateLastInfo(iItemIndex, sInfo);

				for (int i = 0; i < iTotalTimings; i ++)
				{
					iCount = i;

					string sServerTiming = Arr[i];
					char cPrefix = ' ';

					ServerInfo Server;
					long lResult = -1;
					
					string sErrText = "";

					lResult = ServerInfo.ParseTiming(sServerTiming, ref cPrefix, ref sErrText);

					if (lResult == 0)
					{
						//add to statistical average. for the 'SetAvgResponseTime' algo to work,
						//we can't have this being zero
						lResult = 1;
					}
					// Parsed times of 0 were already raised to 1 above, so the cell never shows 0
					// for a real response.
					string sNew_TimeField = lResult.ToString();

					if (cPrefix == '+')
					{
						bIsBlkListResult = true;
					}
					
					//get the server object
					ListViewItem ItemServer = lvwServers.CheckedItems[i];
					// Entry i maps to the i-th checked server. Its full row index gives both the
					// collection entry and the IP column (index + 2). For example, with rows 0 and
					// 2 checked, the second entry paints column 4.
					int iIndexColl = lvwServers.Items.IndexOf(ItemServer);
					Server = m_ServerInfoCollection[iIndexColl];

					Server.UpdateIPTiming(iItemIndex, cPrefix, lResult, sErrText);
					
					if (cPrefix == '+')
					{
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].BackColor = Color.Black;
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].ForeColor = Color.Yellow;
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].Text = sNew_TimeField;
					} 
					else if (cPrefix == '-' || cPrefix == '!')
					{
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].ForeColor = Color.Blue;
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].Text = sNew_TimeField;
					}
					else if (sServerTiming[0] == '~')
					{
						// '~' is tested on the raw entry, since ParseTiming may not set a prefix
						// for it.
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].Text = "~~";
					}
					else
					{
						lvwIPs.Items[iItemIndex].SubItems[iIndexColl + IPBASE_COLUMN_COUNT].Text = "---";
					}
				}

				//enter last lookup information even if it came back with no matches
				int iCols = lvwIPs.Items[iItemIndex].SubItems.Count;
				// Line breaks in the lookup text are flattened to two spaces so the cell stays on
				// one line.
				lvwIPs.Items[iItemIndex].SubItems[iCols - 1].Text = sInfo.Replace("\r\n", "  ");
				lvwIPs.Items[iItemIndex].SubItems[iCols - 1].ForeColor = Color.Green;

				lvwIPs.UpdateItem(iItemIndex);
				lvwIPs.EnsureVisible(iItemIndex);
			}
			catch(Exception e)
			{
				GiveErrorMsg(String.Format("EXCEPTION THROWN:\nindex=={0}\nicount={1}\n{2}", iCount, iTotalTimings, e.Message));
			}

			if (bIsBlkListResult)
			{
				//this is for statistical purposes, so we see the actual number of IP addresses and not the
				//number of in-use 'query engines' who call this callback
				m_QryStats.m_iBlacklistCount ++;
			}
		}

		/// <summary>
		/// Blanks the result cell of every checked server in each IP row and empties the last-info
		/// column, then resets the per-IP times in the collection. Unchecked servers' cells keep
		/// their gray style.
		/// </summary>
		public void ClearIPTimingColumns()
		{
			int iServerCount = lvwServers.CheckedItems.Count;
			int iIPCount = lvwIPs.Items.Count;

			lvwIPs.BeginUpdate();

			for (int irow = 0; irow < iIPCount; irow ++)
			{
				for (int i = 0; i < iServerCount; i ++)
				{
					ListViewItem itemSource = lvwServers.CheckedItems[i];
					int iColIndex = lvwServers.Items.IndexOf(itemSource);

					lvwIPs.Items[irow].SubItems[iColIndex + IPBASE_COLUMN_COUNT].Text = "";
					lvwIPs.Items[irow].SubItems[iColIndex + IPBASE_COLUMN_COUNT].ResetStyle();
				}

				// The last column index is the last-info column in every row, because rows and
				// headers always have the same number of cells.
				int iCols = lvwIPs.Columns.Count - 1;
				lvwIPs.Items[irow].SubItems[iCols].Text = "";
			}

			lvwIPs.EndUpdate();

			lvwIPs.Refresh();

			m_ServerInfoCollection.ResetIPTimes();
		}

		/// <summary>
		/// Zeroes all server statistics and repaints each checked server's row from the zeroed
		/// values, clearing the rank highlights. A rank of 0 is shown as the column default "-".
		/// </summary>
		public void ClearServerInfoScores()
		{
			m_ServerInfoCollection.InitializeStats();

			lvwServers.BeginUpdate();

			int iCheckedTotal = lvwServers.CheckedItems.Count;

			for(int i = 0; i < iCheckedTotal; i++)
			{
				ListViewItem ItemSrv = lvwServers.CheckedItems[i];
				int iServerChkIndex = lvwServers.Items.IndexOf(ItemSrv);
				ServerInfo Server = m_ServerInfoCollection[iServerChkIndex];

				//Clear the row
				ItemSrv.SubItems[SVRCOL_RANK + 1].ResetStyle();
				ItemSrv.SubItems[SVRCOL_PCTFOUND + 1].ResetStyle();
				ItemSrv.SubItems[SVRCOL_AVGRESPONSE + 1].ResetStyle();

				// The row is repainted from the just-zeroed statistics, so counts show "0" and
				// rates "0 %".
				UpdateServerItem(iServerChkIndex, Server);
				lvwServers.UpdateItem(iServerChkIndex);
			}

			lvwServers.EndUpdate();
		}

		/// <summary>
		/// Writes one server's statistics into its row: rank (shown as "-" when 0), found and
		/// not-found counts, percentages with " %", and average response with " ms". Does nothing
		/// while closing.
		/// </summary>
		private void UpdateServerItem(int iServerIndex, ServerInfo SrvInfo)
		{
			if (m_bClosing)
			{
				return;
			}

			ListViewItem ItemSrv = lvwServers.Items[(iServerIndex)];

			//sub item 0 holds the server name, so the statistics columns start at 1
			if (SrvInfo.m_iRankScore == 0)
			{
				// m_ServerColInfo is indexed the same way as sub-items, so SVRCOL_RANK + 1 reads
				// the "Rank" column's default text "-".
				ItemSrv.SubItems[SVRCOL_RANK + 1].Text = m_ServerColInfo[SVRCOL_RANK + 1].m_sDefaultText;
			}
			else
			{
				ItemSrv.SubItems[SVRCOL_RANK + 1].Text = Convert.ToString(SrvInfo.m_iRankScore);
			}

			ItemSrv.SubItems[SVRCOL_FOUNDCOUNT + 1].Text = Convert.ToString(SrvInfo.m_lFoundCount);
			ItemSrv.SubItems[SVRCOL_NOTFOUNDCOUNT + 1].Text = Convert.ToString(SrvInfo.m_lNotFoundCount);
			ItemSrv.SubItems[SVRCOL_PCTFOUND + 1].Text = String.Format("{0} %", SrvInfo.m_lPctFound);
			ItemSrv.SubItems[SVRCOL_NORESPONSECOUNT + 1].Text = Convert.ToString(SrvInfo.m_lNoResponseCount);
			ItemSrv.SubItems[SVRCOL_PCTRESPONSE + 1].Text = String.Format("{0} %", SrvInfo.m_lPctResponse);
			ItemSrv.SubItems[SVRCOL_AVGRESPONSE + 1].Text = String.Format("{0} ms", SrvInfo.m_lAvgResponseTime);

			lvwServers.UpdateItem(iServerIndex);
		}

		/// <summary>
		/// After rankings are computed, it highlights the winners among checked servers: overall
		/// rank 1 in white on green, best blacklist rate and fastest response each in blue on
		/// yellow. All other cells get their default style back.
		/// </summary>
		private void UpdateServerRankings()
		{
			int iCheckedTotal = lvwServers.CheckedItems.Count;

			for(int i = 0; i < iCheckedTotal; i++)
			{
				ListViewItem ItemSrv = lvwServers.CheckedItems[i];
				int iServerChkIndex = lvwServers.Items.IndexOf(ItemSrv);
				ServerInfo Server = m_ServerInfoCollection[iServerChkIndex];

				ItemSrv.SubItems[SVRCOL_RANK + 1].Text = Convert.ToString(Server.m_iRankScore);

				if (Server.m_iRankScore == 1)
				{
					ItemSrv.SubItems[SVRCOL_RANK + 1].ForeColor = Color.White;
					ItemSrv.SubItems[SVRCOL_RANK + 1].BackColor = Color.Green;
				}
				else
				{
					ItemSrv.SubItems[SVRCOL_RANK + 1].ResetStyle();
				}

				if (Server.m_iRankBL == 1)
				{
					ItemSrv.SubItems[SVRCOL_PCTFOUND + 1].ForeColor = Color.Blue;
					ItemSrv.SubItems[SVRCOL_PCTFOUND + 1].BackColor = Color.Yellow;
				}
				else
				{
					ItemSrv.SubItems[SVRCOL_PCTFOUND + 1].ResetStyle();
				}

				if (Server.m_iRankResponseTime == 1)
				{
					ItemSrv.SubItems[SVRCOL_AVGRESPONSE + 1].ForeColor = Color.Blue;
					ItemSrv.SubItems[SVRCOL_AVGRESPONSE + 1].BackColor = Color.Yellow;
				}
				else
				{
					ItemSrv.SubItems[SVRCOL_AVGRESPONSE + 1].ResetStyle();
				}

				lvwServers.UpdateItem(iServerChkIndex);
			}

		}


		/// <summary>
		/// Receives running per-server timing summaries, one comma-separated entry per checked
		/// server in checked order. Each entry updates that server's statistics and row, then all
		/// rankings are recomputed and repainted. Extra entries are ignored, and servers without an
		/// entry keep their previous values.
		/// </summary>
		private void Query_UpdServerItems(string sTiming)
		{
			if (m_bClosing)
			{
				//just stop updating, any other tasks are handled in the main app
				return;
			}

			char[] sep = { ',' };
			string[] Arr = sTiming.Split(sep);
			int iTotalTimings = Arr.GetLength(0);

			// Uses the current checked count; check changes are refused while a query runs, so it
			// matches the worker's server array.
			int iNumChecked = lvwServers.CheckedItems.Count;

			try
			{
				for (int i = 0; i < iNumChecked; i ++)
				{
				
					//copy over timing analyses
					if (i < iTotalTimings)
					{
						string sNum = Arr[i];
						sNum = sNum.Trim();

						ListViewItem ItemSrv = lvwServers.CheckedItems[i];
						int iServerChkIndex = lvwServers.Items.IndexOf(ItemSrv);
						ServerInfo Server = m_ServerInfoCollection[iServerChkIndex];
						Server.UpdateTiming(sNum);

						UpdateServerItem(iServerChkIndex, Server);
					}
				}

				// Rankings are recomputed over the whole collection only after every entry has
				// been applied, so one callback never shows a partial ranking.
				m_ServerInfoCollection.ComputeRankings();
				UpdateServerRankings();
			}
			catch(Exception e)
			{
				GiveErrorMsg(e.Message);
			}
		}

		/// <summary>
		/// Starts a My Mail Servers pass when none runs. It checks every configured mail server IP
		/// against the master DNSBL list. If either list is empty, it writes the reason to the
		/// status list and returns without a worker, which Execute_MyServers relies on.
		/// </summary>
		private void StartMMS()
		{
			if (m_MMSWorker == null)
			{
				// Empty when the master list file was missing or unreadable; see
				// ReadMasterDNSBLCollection.
				if (m_Settings.m_MasterDNSBLColl.Count == 0)
				{
					lvwMyServerSts.AddTSText("No DNSBL servers specified for My Mail Servers query.", Color.Blue);
					lvwMyServerSts.AddTSText("(Master list of DNSBL servers may be missing or is not accessible).", Color.Blue);
					EnableQueryButtons("tbtnMMSQueryStart", true);
					return;
				}

				if (m_Settings.m_MailSvrColl.Count == 0)
				{
					lvwMyServerSts.AddTSText("No mail servers were specified for My Mail Servers query.", Color.Blue);
					lvwMyServerSts.AddTSText("(Select File/Settings and check the 'My Mail Servers' tab page to add servers).", Color.Blue);
					EnableQueryButtons("tbtnMMSQueryStart", true);
					return;
				}

				EnableQueryButtons("tbtnMMSQueryStop", true);

				stsPanelAnimation.StartAnimation();

				//mark that the data is not logically valid anymore
				EnableMMSPreviewRptButtons(false);

				lvwMyServerSts.AddTSText("Starting...", Color.Blue);
				// The timer may not start another pass while this one runs; the Done, Failed and
				// exception handlers set the flag again.
				DelTimerActions(TimerActions.TMRACT_CHKMMS_START);

				// EnforceLimit caps the counts at the feature limits, so with 40 master DNSBLs and
				// a limit of 25 only the first 25 are queried.
				int iTotalServers = m_FSet.EnforceLimit(BLMFeature.FS_MAXMMS_DNSBLS, m_Settings.m_MasterDNSBLColl.Count);

				string[] sSrvArr = new string[iTotalServers];
				for(int iCount = 0; iCount < iTotalServers; iCount++)
				{
					sSrvArr[iCount] = m_Settings.m_MasterDNSBLColl[iCount].m_sDNSBL;
				}

				int iTotalIP =  m_FSet.EnforceLimit(BLMFeature.FS_MAXMMS_MAILSERVERS, m_Settings.m_MailSvrColl.Count);

				string[] sIPArr = new string[iTotalIP];
				for(int iCount = 0; iCount < iTotalIP; iCount++)
				{
					sIPArr[iCount] = m_Settings.m_MailSvrColl[iCount].m_sIP;
				}

				//BLMSettings only serves as master data to be used by the worker threads and
				//it does not participate in the query itself.
				m_MMSWorker = new MMSWorker(this, sSrvArr, sIPArr);

				// Every way a pass ends goes through ClearMMSWorker. The Done, Failed and
				// exception paths also re-arm the scheduled start; Cancelled does not.
				m_MMSWorker.Completed += new EventHandler(MMSQuery_Completed);
				m_MMSWorker.Cancelled += new EventHandler(MMSQuery_Cancelled);
				m_MMSWorker.Failed += new ThreadExceptionEventHandler(MMSQuery_Failed);

				m_MMSWorker.QryDoneCallBack			+= new MMSWorker.QryDoneDelegate(MMSQuery_Done);
				m_MMSWorker.UpdStatusCallBack		+= new MMSWorker.UpdStatusDelegate(MMSQuery_UpdStatus);
				m_MMSWorker.UpdIPStartCallBack		+= new MMSWorker.UpdIPStartDelegate(MMSQuery_UpdIPStart);
				m_MMSWorker.UpdQueryCallBack		+= new MMSWorker.UpdQueryDelegate(MMSQuery_UpdQuery);
				m_MMSWorker.PrRBLExceptionCallBack	+= new MMSWorker.PrRBLExceptionDelegate(MMSQuery_PrRBLException);
				
				//restore 'point of traversal'
				m_MMSWorker.m_iDNSIndex = m_iMMS_CurrDNSIndex;
				// After ResetMMSWorker both indexes are 0, so the pass starts from the beginning.
				// After a stop from the settings dialog they hold the last reported position, so
				// the pass continues from there.
				m_MMSWorker.m_iIPIndex = m_iMMS_CurrIPIndex;

				m_MMSQryStats.Start();

				m_MMSWorker.Start();
			}
		}

		/// <summary>
		/// Nulls the worker, stops the status-bar animation and refreshes the toolbar state.
		/// </summary>
		public void ClearMMSWorker()
		{
			m_MMSWorker = null;
			stsPanelAnimation.StopAnimation();
			ConfigureTBar();
		}

		/// <summary>
		/// Prepares a fresh pass. It zeroes the statistics and the point of traversal, clears every
		/// mail server's blacklisted flag and empties the blacklisted list, so results from an
		/// earlier pass cannot carry over into the count or the report.
		/// </summary>
		public void ResetMMSWorker()
		{
			//stop everything
			m_MMSQryStats.Reset();

			m_iMMS_CurrDNSIndex = 0;
			m_iMMS_CurrIPIndex = 0;

			//Reset blacklisted flags so that we can record blacklisted items fresh
			m_Settings.m_MailSvrColl.ClearBlacklistedFlag();

			//Clear blacklisted view and reset point of traversal
			lvwBlacklistedSvrs.Items.Clear();
		}


		private void MMSQuery_Completed(object oSender, EventArgs E)
		{
			ClearMMSWorker();
		}

		/// <summary>
		/// A cancelled pass pauses its statistics and leaves the scheduled start unarmed. The
		/// caller either restarts it (the settings dialog) or is shutting down.
		/// </summary>
		private void MMSQuery_Cancelled(object oSender, EventArgs E)
		{
			ClearMMSWorker();
			m_MMSQryStats.Pause();
			lvwMyServerSts.AddTSText("My Mail Server queries cancelled.", Color.Blue);
		}

		/// <summary>
		/// A failed pass is logged in red, and the schedule is re-armed so the next period tries
		/// again.
		/// </summary>
		private void MMSQuery_Failed(object oSender, ThreadExceptionEventArgs E)
		{
			ClearMMSWorker();
			AddTimerActions(TimerActions.TMRACT_CHKMMS_START);
			string sError = String.Format("My Mail Server Error ({0}): {1}", E.Exception.GetType().ToString(), 
				E.Exception.Message);
			lvwMyServerSts.AddTSText(sError, Color.Red);
		}

		private void MMSQuery_PrRBLException(string sText)
		{
			ClearMMSWorker();
			AddTimerActions(TimerActions.TMRACT_CHKMMS_START);
			lvwMyServerSts.AddTSText(sText, Color.Red);
		}

		/// <summary>
		/// Ends a completed pass. It stops the statistics, writes a summary, optionally mails the
		/// summary report, logs the next scheduled start, re-enables the report button, and re-arms
		/// the schedule.
		/// </summary>
		private void MMSQuery_Done(string sSummary)
		{
			ClearMMSWorker();
			// Total lookups are (last mail server index + 1) × number of master DNSBLs; for
			// example, 3 mail servers and 10 DNSBLs give 3 × 10 = 30.
			int iTotalQueries = (m_iMMS_CurrIPIndex+1)*(m_Settings.m_MasterDNSBLColl.Count);
			m_MMSQryStats.Stop(iTotalQueries);

			int iBlkListCount = m_Settings.m_MailSvrColl.BlacklistCount;

			string sSummSrc = "{0}  Queries:{1},    Started:{2},    Duration:{3},    AvgQueryTime:{4}s,    Blacklisted:{5} ({6}%)";
			// The percentage is blacklisted mail servers over all configured mail servers; 1 of 4
			// shows "25.0".
			string sMyMsg = String.Format(sSummSrc, sSummary, m_MMSQryStats.m_iTotalIPs, m_MMSQryStats.m_dtStart.ToString(),
				m_MMSQryStats.m_sDuration, m_MMSQryStats.m_fAvgQryTime.ToString("F03"), iBlkListCount, 
				((float)(iBlkListCount * 100.0f)/(float)m_Settings.m_MailSvrColl.Count).ToString("F01"));

			lvwMyServerSts.AddTSText(sMyMsg, Color.Blue);
			EnableQueryButtons("tbtnMMSQueryStart", true);

			// Automatic mailing needs both the feature and the setting. With "only when
			// blacklisted" on, a pass with no listed servers just logs that it skipped the mail.
			if (m_FSet.Has(BLMFeature.FS_AE_MMSBLACKLISTED))
			{
				if (m_Settings.m_bMMSAutoSendReport)
				{
					bool bSendReport = false;

					if (m_Settings.m_bMMSSendOnlyWhenBlacklisted)
					{
						if (iBlkListCount > 0)
						{
							bSendReport = true;
						}
						else
						{
							lvwMyServerSts.AddTSText("Auto send report skipped (blacklist count is 0)", Color.Blue);
						}
					}
					else
					{
						bSendReport = true;
					}

					if (bSendReport)
					{
						EmailRpt_MMSSummary();
					}
				}
				else
				{
					lvwMyServerSts.AddTSText("Auto send report is not enabled", Color.Blue);
				}
			}

			//Just log this for reference purposes
			LogNextMMSStartTime();

			//Reactivate the print preview button
			EnableMMSPreviewRptButtons(true);

			AddTimerActions(TimerActions.TMRACT_CHKMMS_START);
		}

		private void MMSQuery_UpdStatus(string sStatus)
		{
			lvwMyServerSts.AddTSText(sStatus);
		}

		/// <summary>
		/// Logs which DNSBL and which mail server (IP and name) the worker is about to query.
		/// </summary>
		private void MMSQuery_UpdIPStart(int iDNSIndex, int iIPIndex)
		{
			string sServer = m_Settings.m_MasterDNSBLColl[iDNSIndex].m_sDNSBL;
			int iTotalServers = m_Settings.m_MasterDNSBLColl.Count;
	
			string sIP = m_Settings.m_MailSvrColl[iIPIndex].m_sIP;
			string sSvrName = m_Settings.m_MailSvrColl[iIPIndex].m_sServerName;

			int iTotalIP = m_Settings.m_MailSvrColl.Count;

			//Quantify exact query being processed: Server number/server name
			string sMyMsg = String.Format("Querying {0}: {1} ({2})", sServer, sIP, sSvrName);

			lvwMyServerSts.AddTSText(sMyMsg);
		}

		/// <summary>
		/// Handles one mail server's result for one DNSBL. Every listed entry ('+') is logged in
		/// red in both lists and marks the mail server as blacklisted. The pair of indexes is kept
		/// as the point of traversal for a later resume.
		/// </summary>
		public void MMSQuery_UpdQuery(int iDNSIndex, int iIPIndex, string sInfo, string sTiming)
		{
			if (m_bClosing)
			{
				//just stop updating, any other tasks are handled in the main app
				return;
			}

			if (sTiming == "")
			{
				return;
			}

			char[] sep = { ',' };
			string[] Arr = sTiming.Split(sep);

			int iTotalTimings = Arr.GetLength(0);
			int iCount = 0;
			bool bIsBlkListResult = false;

			// Stored before parsing, so a pass stopped right after this callback resumes from this
			// pair.
			m_iMMS_CurrDNSIndex = iDNSIndex;
			m_iMMS_CurrIPIndex = iIPIndex;

			try
			{
				for (int i = 0; i < iTotalTimings; i ++)
				{
					iCount = i;

					char cPrefix = ' ';
					string sErrText = "";

					string sSub = Arr[i]; 

					ServerInfo.ParseTiming(sSub, ref cPrefix, ref sErrText);

					// Only the listed case matters here; unlisted and failed lookups leave no
					// trace in the lists.
					if (cPrefix == '+')
					{
						string sMsg = String.Format("    {0} ({1}) is blacklisted on {2}", m_Settings.m_MailSvrColl[iIPIndex].m_sIP, 
							m_Settings.m_MailSvrColl[iIPIndex].m_sServerName, m_Settings.m_MasterDNSBLColl[iDNSIndex].m_sDNSBL);

						lvwBlacklistedSvrs.AddTSText(sMsg, Color.Red);
						lvwMyServerSts.AddTSText(sMsg, Color.Red);
						m_Settings.m_MailSvrColl[iIPIndex].m_bBlacklisted = true;

						bIsBlkListResult = true;
					}
				}
			}
			catch(Exception e)
			{
				GiveErrorMsg(String.Format("EXCEPTION THROWN:\nindex=={0}\nicount={1}\n{2}", iCount, iTotalTimings, e.Message));
			}

			if (bIsBlkListResult)
			{
				//this is for statistical purposes, so we see the actual number of IP addresses and not the
				//number of in-use 'query engines' who call this callback
				m_MMSQryStats.m_iBlacklistCount ++;
			}
		}

		/// <summary>
		/// Projects the next scheduled start from the tick count and logs it. With a 60 minute
		/// period (7200 ticks) and 1000 ticks elapsed, 7200 − 1000 = 6200 ticks remain, which is
		/// 3100 seconds from now. With no mail servers the MMS buttons are disabled and the log
		/// says the pass will be skipped.
		/// </summary>
		public void LogNextMMSStartTime()
		{
			DateTime dtNow = DateTime.Now;
			System.TimeSpan tsFragment;
			long lPeriod = TicksInMinute(m_Settings.m_iMMSRequeryPeriod);

			// Same modulus as the timer test, so the projected time matches the tick on which
			// mainTimer_Tick fires.
			long lModulus = (m_lTickCount%lPeriod);
			long lNext = lPeriod - lModulus;

			long lNextSeconds = lNext/TicksInSecond(1);
			tsFragment = new System.TimeSpan(0, 0, Convert.ToInt32(lNextSeconds));

			DateTime dtNextQ = dtNow + tsFragment;

			string sMsg = "";

			// With no mail servers, a second line is added below that tells the user where to
			// enter them.
			if (m_Settings.m_MailSvrColl.Count == 0)
			{
				EnableQueryButtons("MMSQuery", false);
				sMsg = String.Format("The next scheduled query (on {0}), will be skipped unless Mail Servers are entered.", dtNextQ.ToString("yyyy/MM/dd HH:mm:ss"));
				lvwMyServerSts.AddTSText(sMsg, Color.Blue);

				sMsg = "(Select File/Settings and check the 'My Mail Servers' tab page to add servers).";
			}
			else
			{
				EnableQueryButtons("MMSQuery", true);

				sMsg = String.Format("The next query of My Mail Servers will be on:  {0}", dtNextQ.ToString("yyyy/MM/dd HH:mm:ss"));
			}

			lvwMyServerSts.AddTSText(sMsg, Color.Blue);
		}


		#region Executable code related to 'Best Combo'

		/// <summary>
		/// Starts the best-combination computation over the shared server collection when none is
		/// running. BCQuery_Done stores the result and clears the worker, and the failure paths
		/// also clear it.
		/// </summary>
		private void StartBC()
		{
			if (m_BCWorker == null)
			{
				m_BCWorker = new BCWorker(this, ref m_ServerInfoCollection);
				m_BCWorker.Completed += new EventHandler(BCQuery_Completed);
				m_BCWorker.Cancelled += new EventHandler(BCQuery_Cancelled);
				m_BCWorker.Failed += new ThreadExceptionEventHandler(BCQuery_Failed);

				m_BCWorker.DoneCallBack			+= new BCWorker.DoneDelegate(BCQuery_Done);
				m_BCWorker.UpdStatusCallBack	+= new BCWorker.UpdStatusDelegate(BCQuery_UpdStatus);
				m_BCWorker.PrRBLExceptionCallBack	+= new BCWorker.PrRBLExceptionDelegate(BCQuery_PrRBLException);

				m_BCWorker.Start();
			}
		}

		public void ClearBCWorker()
		{
			m_BCWorker = null;
		}

		public void ResetBCWorker()
		{
		}


		private void BCQuery_Completed(object oSender, EventArgs E)
		{
		}

		private void BCQuery_Cancelled(object oSender, EventArgs E)
		{
			ClearBCWorker();
			UpdateStatusPanels("Best combination computation cancelled");
		}

		private void BCQuery_Failed(object oSender, ThreadExceptionEventArgs E)
		{
			ClearBCWorker();
			string sError = String.Format("Best combo computation Error ({0}): {1}", E.Exception.GetType().ToString(), 
				E.Exception.Message);
			UpdateStatusPanels(sError);
		}

		private void BCQuery_PrRBLException(string sText)
		{
			ClearBCWorker();
			UpdateStatusPanels(sText);
		}

		/// <summary>
		/// Copies the combinations out of the worker before clearing it. With the feature and the
		/// setting both on, it analyses the results and mails the My IPs reports.
		/// </summary>
		private void BCQuery_Done(string sSummary)
		{
			m_sBestComboColl = m_BCWorker.m_sBestComboColl;

			//automatically email the reports if enabled
			if (m_FSet.Has(BLMFeature.FS_AE_MIPREPORTS))
			{				
				if (m_Settings.m_bAutoEmailMIPReports)
				{
					AnalyzeQueries Prognosis = new AnalyzeQueries(m_ServerInfoCollection);
					Prognosis.Analyze();
					EmailRpt_MIPReports(Prognosis);
				}
			}
			ClearBCWorker();
		}

		private void BCQuery_UpdStatus(string sStatus)
		{
		}

		#endregion

		/// <summary>
		/// Loading and settings are blocked during a My IPs query. Print and export depend on the
		/// selected tab: My IPs needs a finished query with IPs loaded; My Mail Servers allows only
		/// print, after a finished pass with no worker running.
		/// </summary>
		private void menuFile_Popup(object sender, System.EventArgs e)
		{
			menuFileOpenIP.Enabled = (m_DNSBLWorker == null);
			menuFileLoadIPFromSql.Enabled = (m_DNSBLWorker == null);
			menuFileSettings.Enabled = (m_DNSBLWorker == null);

			TabPage SelTab = tabMain.SelectedTab;
			if (SelTab == null)
			{
				menuFilePrintSummary.Enabled = true;
				menuFileExportDNSBLStats.Enabled = true;
				menuFileExportIPStats.Enabled = true;
				return;
			}

			// m_QryStats.m_bCompleted tells whether the last query ran to the end, so a cancelled
			// run cannot be exported.
			if (SelTab == pgMyIPs)
			{
				if ((m_DNSBLWorker == null) && (m_iIPCount > 0) && (m_QryStats.m_bCompleted == true))
				{
					menuFilePrintSummary.Enabled = true;
					menuFileExportDNSBLStats.Enabled = true;
					menuFileExportIPStats.Enabled = true;
				}
				else
				{
					menuFilePrintSummary.Enabled = false;
					menuFileExportDNSBLStats.Enabled = false;
					menuFileExportIPStats.Enabled = false;
				}
			}
			else if (SelTab == pgMyServers)
			{
				menuFileExportDNSBLStats.Enabled = false;
				menuFileExportIPStats.Enabled = false;

				if ((m_MMSWorker == null) && (m_MMSQryStats.m_bCompleted == true))
				{
					menuFilePrintSummary.Enabled = true;
				}
				else
				{
					menuFilePrintSummary.Enabled = false;
				}
			}
			else
			{
				menuFilePrintSummary.Enabled = false;
				menuFileExportDNSBLStats.Enabled = false;
				menuFileExportIPStats.Enabled = false;
			}
		}


		private void menuFileLoadIPFromSql_Click(object sender, System.EventArgs e)
		{
			LoadIPsFromSqlDlg LoadDlg = new LoadIPsFromSqlDlg(this);
			if (LoadDlg.ShowDialog() == DialogResult.OK)
			{
				QueryIPsFromSql(LoadDlg.m_Data);
			}
		}

		private void menuFileLoadIPFromSmtpLog_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			dlgOpenFile.Filter = "Smtp Log File|*.log";
			dlgOpenFile.Title = "Select an Exchange/IIS Web Log File";

			if (dlgOpenFile.ShowDialog() == DialogResult.OK)
			{
				// The load replaces the IP list even when nothing valid was found. Columns are
				// re-grayed only when rows were added.
				m_iIPCount = ReadSmtpLogFile(dlgOpenFile.FileName);
				if (m_iIPCount > 0)
				{
					ActivateIPColumns();
				}
			}
		}

		private void menuFileOpenIP_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlgOpenFile = new OpenFileDialog();
			dlgOpenFile.Filter = "IP List Files|*.txt";
			dlgOpenFile.Title = "Select an IP List File";

			if (dlgOpenFile.ShowDialog() == DialogResult.OK)
			{
				m_iIPCount = ReadIPFile(dlgOpenFile.FileName);
				if (m_iIPCount > 0)
				{
					ActivateIPColumns();
				}
			}
		}

		private void menuFilePrintSummary_Click(object sender, System.EventArgs e)
		{
			try
			{
				ReportDlg Rpt = new ReportDlg(this);

				TabPage SelTab = tabMain.SelectedTab;
				if (SelTab == pgMyIPs)
				{
					Rpt.PrepRpt_ServerStatus(m_ServerInfoCollection, m_QryStats);
				}
				else
				{
					// The scheduled My Mail Servers start is held off while the report is prepared
					// and printed, then re-armed, whether or not printing worked.
					DelTimerActions(TimerActions.TMRACT_CHKMMS_START);
					Rpt.PrepRpt_MyMailServersSummary(ref m_Settings.m_MailSvrColl, lvwBlacklistedSvrs.Items, m_MMSQryStats);
				}

				Rpt.PrintReport();
			}
			catch(Exception ex)
			{
				string sMsg = String.Format("An error has occurred while trying to print:\n\n{0}", ex.Message);
				GiveErrorMsg(sMsg);
			}
			finally
			{
				if (tabMain.SelectedTab == pgMyServers)
				{
					AddTimerActions(TimerActions.TMRACT_CHKMMS_START);
				}
			}
		}

		/// <summary>
		/// Appends one row per checked server with the query start time, name, rank, counts,
		/// percentages and timings. The header is written only when the file did not exist before.
		/// Any I/O error makes it return false.
		/// </summary>
		private bool ExportCSV_DNSBLStats(string sPath)
		{
			bool bSuccess = true;
			bool bFileExists = File.Exists(sPath);

			try
			{
				using (StreamWriter swExport = File.AppendText(sPath))
				{
					//print first row, if file is empty -- differentiate in ordering from ip stats because collection
					//is sorted in ascending rank order
					if (!bFileExists)
					{
						// The column order here follows the server list view, not the IP export.
						swExport.WriteLine(String.Format("DateTime, DNSBL Server, Rank, Blacklisted, Unlisted, % Blacklisted, Avg Response Time(ms), No Response, % Responded"));
					}

					// Rows follow the collection's current order; unchecked servers are left out.
					foreach(ServerInfo sInfo in m_ServerInfoCollection)
					{
						if (sInfo.m_bChecked)
						{
							string sLine = "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}";
							string sRow = String.Format(sLine,
															m_QryStats.m_dtStart.ToString("yyyy/MM/dd HH:mm:ss"), 
															sInfo.m_sServer,
															sInfo.m_iRankScore,
															sInfo.m_lFoundCount,
															sInfo.m_lNotFoundCount,
															sInfo.m_lPctFound,
															sInfo.m_lAvgResponseTime,
															sInfo.m_lNoResponseCount,
															sInfo.m_lPctResponse);

							swExport.WriteLine(sRow);
						}
					}
				}
			}
			catch
			{
				bSuccess = false;
			}
			return bSuccess;
		}

		/// <summary>
		/// Appends one row per loaded IP with a signed time for each checked server, followed by
		/// the last lookup text. The header, written only for a new file, lists the checked servers
		/// with dots replaced by underscores. Any I/O error makes it return false.
		/// </summary>
		private bool ExportCSV_IPStats(string sPath)
		{
			bool bSuccess = true;
			bool bFileExists = File.Exists(sPath);

			try
			{
				using (StreamWriter swExport = File.AppendText(sPath))
				{
					//print first row, if file is empty
					if (!bFileExists)
					{
						string sRow = "IP";

						foreach(ServerInfo sInfo in m_ServerInfoCollection)
						{
							if (sInfo.m_bChecked)
							{
								//dots in the server names are replaced by underscores for the CSV header
								sRow += String.Format(", {0}", sInfo.m_sServer.Replace('.','_'));
							}
						}

						// The sign convention in the header tells readers how to read the values
						// that follow.
						sRow += ", Last Info Returned - NB: positive=blacklisted; negative=unlisted";
						swExport.WriteLine(sRow);
					}

					int iIPCollSize = m_ServerInfoCollection.m_IPAddrColl.Count;
					int iSrvrStatsSize = m_ServerInfoCollection.Count;

					// Row i uses IP index i in every server's per-IP list, which AddServerItem and
					// AddIPItem keep the same length. After the server cells, the trailing ", " is
					// trimmed; commas in the last-info text become semicolons so it stays in one
					// CSV field.
					for(int i = 0; i < iIPCollSize; i ++)
					{
						//next row
						string sNextRow = String.Format("{0}, ", m_ServerInfoCollection.m_IPAddrColl[i]);
								
						//data for each checked server
						for(int j = 0; j < iSrvrStatsSize; j ++)
						{
							ServerInfo sInfo = m_ServerInfoCollection[j];
							if (sInfo.m_bChecked)
							{
								IPInfo ipInfo = (m_ServerInfoCollection[j].m_IPInfoColl[i]);
								// A listed result is written as +time and an unlisted or failed
								// one as −time. Any other prefix, such as no response, is written
								// as −999999. For example, 120 ms listed and 45 ms unlisted give
								// "+120, -45".
								switch(ipInfo.m_cPrefix)
								{
									case '+':
										sNextRow += String.Format("+{0}, ", ipInfo.m_lTime);
										break;
									case '-':
									case '!':
										sNextRow += String.Format("-{0}, ", ipInfo.m_lTime);
										break;
									default:
										sNextRow += String.Format("-999999, ");
										break;
								}
							}
						}

						//end of data excluding info
						sNextRow = sNextRow.TrimEnd(", ".ToCharArray());

						//last item is always last info
						sNextRow += String.Format(", {0}", (m_ServerInfoCollection.m_LastInfoColl[i].Replace(',',';')));

						//finally, write the row
						swExport.WriteLine(sNextRow);
					}
				}
			}
			catch
			{
				bSuccess = false;
			}
			return bSuccess;
		}


		/// <summary>
		/// The chosen path is remembered in the settings even when the export fails, and the
		/// settings are marked dirty.
		/// </summary>
		private void menuFileExportDNSBLStats_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlgOpenExport = new OpenFileDialog();
			dlgOpenExport.FileName = m_Settings.m_sExportCSVPath_DNSBL;
			dlgOpenExport.CheckFileExists = false;
			dlgOpenExport.Filter = "DNSBL CSV|*.csv";
			dlgOpenExport.Title = "Specify/Select a DNSBL CSV File";

			if (dlgOpenExport.ShowDialog() == DialogResult.OK)
			{
				if (!ExportCSV_DNSBLStats(dlgOpenExport.FileName))
					GiveErrorMsg(String.Format("Failed to export {0}", dlgOpenExport.FileName));
				m_Settings.m_sExportCSVPath_DNSBL = dlgOpenExport.FileName;
				m_bChanged = true;
			}
		}


		private void menuFileExportIPStats_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlgOpenExport = new OpenFileDialog();
			dlgOpenExport.FileName = m_Settings.m_sExportCSVPath_IP;
			dlgOpenExport.CheckFileExists = false;
			dlgOpenExport.Filter = "IP CSV|*.csv";
			dlgOpenExport.Title = "Specify/Select an IP CSV File";

			if (dlgOpenExport.ShowDialog() == DialogResult.OK)
			{
				if (!ExportCSV_IPStats(dlgOpenExport.FileName))
					GiveErrorMsg(String.Format("Failed to export {0}", dlgOpenExport.FileName));
				m_Settings.m_sExportCSVPath_IP = dlgOpenExport.FileName;
				m_bChanged = true;
			}
		}



		/// <summary>
		/// Decides when the sponsor-window duration is posted after a settings change. A newly
		/// registered copy posts at once if the sponsor window is now hidden. A paid copy whose
		/// hide option changed posts when hiding it, or restarts the duration clock when showing it
		/// again, so the next post covers only the time shown.
		/// </summary>
		private void HandleSponsorDuration(bool bBecameRegistered, bool bHideWdwDiffFromOrig)
		{
			if (bBecameRegistered)
			{
				if (m_Settings.m_bHideSponsorWdw)
				{
					WebPostAdWdwDurationInfo();
				}
				//else: track only to 'Close'
			}
			else
			{
				if (!m_FSet.IsFree)
				{
					if (bHideWdwDiffFromOrig)
					{
						if (m_Settings.m_bHideSponsorWdw)
						{
							WebPostAdWdwDurationInfo();
						}
						else
						{
							//capture time, don't post, next iteration is 'track only to close'
							m_dtAppStart = DateTime.Now;
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies a closed settings dialog. It re-determines the licence mode, reapplies features,
		/// rebuilds the SQL connection and handles the sponsor timing. It reloads the master list
		/// only when the dialog asks for it, and sets the MMS buttons from whether mail servers now
		/// exist. A new registration also resets the My IPs statistics and report buttons, so a new
		/// query is needed.
		/// </summary>
		public void HandleChangeInSettings(SettingsDlg Dlg)
		{
			m_FSet.DetermineMode();
			SetFeatures();
			InitializeConnection();

			//This forces the user to re-query since his/her version is about to change now that registeration has taken place
			if (Dlg.m_bBecameRegistered)
			{
				m_QryStats.Reset();
				EnableMyIPsPreviewRptButtons(false);
			}

			HandleSponsorDuration(Dlg.m_bBecameRegistered, Dlg.m_bHideWdwDiffFromOrig);

			if (Dlg.m_bMMSNeedToReloadMasterList)
			{
				ReadMasterDNSBLCollection();
			}

			if (m_Settings.m_MailSvrColl.Count > 0)
			{
				EnableQueryButtons("MMSQuery", true);
				EnableQueryButtons("tbtnMMSQueryStart", true);
			}
			else
			{
				EnableQueryButtons("MMSQuery", false);
			}
		}

		/// <summary>
		/// A running My Mail Servers pass is cancelled before the dialog opens, and
		/// m_bInSettingsDlg stops the timer from starting one. The pass is restarted afterwards
		/// even when the dialog is cancelled. It starts fresh only when the mail server list
		/// changed; otherwise it resumes from the saved point of traversal.
		/// </summary>
		private void menuFileSettings_Click(object sender, System.EventArgs e)
		{
			bool bSucky_StoppedMMSThread = false;
			bool bSettings_DoUpdateMMS = false;

			m_bInSettingsDlg = true;

			if (m_MMSWorker != null)
			{
				bSucky_StoppedMMSThread = true;
				ShowStatusDlg("Stopping My Mail Server queries...");
				UpdateStatusPanels("Stopping My Mail Server queries...");

				m_MMSWorker.CancelAndWait();
				UpdateStatusPanels("");
				HideStatusDlg();
			}

			SettingsDlg Dlg = new SettingsDlg(this, ref m_Settings, SettingsDlg.TPAGE_ALL, SettingsDlg.TPAGE_GENERAL);
			if (Dlg.ShowDialog() == DialogResult.OK)
			{
				// The dialog's dirty flag is combined with the form's, so unsaved earlier changes
				// are not lost.
				m_bChanged = m_bChanged || Dlg.m_bChanged;
				bSettings_DoUpdateMMS = Dlg.m_bChanged_MyMailSvrColl;

				HandleChangeInSettings(Dlg);
			}

			//for the NUMEROUS circumstances in which the blacklist collection can be changed, we just restart
			//the query thread in its entirety (in appropriate cases) and start new
			if (bSucky_StoppedMMSThread == true)
			{
				if (bSettings_DoUpdateMMS == true)
				{
					ShowStatusDlg("Resetting My Mail Server queries...");
					UpdateStatusPanels("Resetting My Mail Server queries...");

					ResetMMSWorker();
				}

				// StartMMS may decline to start (for example, when the master list is empty) and
				// then writes the reason in the status list.
				ShowStatusDlg("Restarting My Mail Server queries...");
				UpdateStatusPanels("Restarting My Mail Server queries...");

				//restart mail blacklist checking
				StartMMS();
				UpdateStatusPanels("");
				HideStatusDlg();
			}

			m_bInSettingsDlg = false;
		}

		private void menuFileExit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Start and stop are enabled per tab. My IPs needs no running worker, at least one IP and
		/// at least one checked server; My Mail Servers needs no running worker and at least one
		/// mail server.
		/// </summary>
		private void menuQuery_Popup(object sender, System.EventArgs e)
		{
			TabPage SelTab = tabMain.SelectedTab;
			if (SelTab == pgMyIPs)
			{
				menuQueryStart.Enabled = OkToEnableMIPQueryStart();
				menuQueryStop.Enabled = (m_DNSBLWorker != null);
			}
			else if (SelTab == pgMyServers)
			{
				menuQueryStart.Enabled = OkToEnableMMSQueryStart();
				menuQueryStop.Enabled = (m_MMSWorker != null);
			}
		}

		/// <summary>
		/// Acts on the selected tab. A My Mail Servers start from the menu always resets the pass
		/// rather than resuming it.
		/// </summary>
		private void menuQueryStart_Click(object sender, System.EventArgs e)
		{
			TabPage SelTab = tabMain.SelectedTab;
			if (SelTab == pgMyIPs)
			{
				StartMIP();
			}
			else if (SelTab == pgMyServers)
			{
				ResetMMSWorker();
				StartMMS();
			}
		}

		/// <summary>
		/// Stops the query on the selected tab and waits for its worker to finish. A stopped My IPs
		/// query leaves partial results, so its report buttons stay disabled.
		/// </summary>
		private void menuQueryStop_Click(object sender, System.EventArgs e)
		{
			TabPage SelTab = tabMain.SelectedTab;
			if (SelTab == pgMyIPs)
			{
				if (m_DNSBLWorker != null)
				{
					ShowStatusDlg("Stopping queries, please wait...");
					UpdateStatusPanels("Stopping...");
					m_DNSBLWorker.CancelAndWait();
					UpdateStatusPanels("");
					HideStatusDlg();
				}

				menuQueryStop.Enabled = false;
				menuQueryStart.Enabled = true;
				EnableQueryButtons("tbtnQueryStart", true);
				
				//mark that the IP data is not logically valid anymore
				EnableMyIPsPreviewRptButtons(false);
			}
			else if (SelTab == pgMyServers)
			{
				if (m_MMSWorker != null)
				{
					ShowStatusDlg("Stopping My Mail Server queries...");
					UpdateStatusPanels("Stopping My Mail Server queries...");
					m_MMSWorker.CancelAndWait();

					UpdateStatusPanels("");
					HideStatusDlg();
				}

				EnableQueryButtons("tbtnMMSQueryStart", true);
			}
		}

		/// <summary>
		/// Records the e-mail address from the dialog and then starts a query as the Start menu
		/// would.
		/// </summary>
		private void menuQueryStartWithEmail_Click(object sender, System.EventArgs e)
		{
			QueryWithEmailDlg Dlg = new QueryWithEmailDlg(this);
			Dlg.EmailAddr = m_sEmailAddr;

			if (Dlg.ShowDialog() == DialogResult.OK)
			{
				m_bEmailSummary = true;
				m_sEmailAddr = Dlg.EmailAddr;

				menuQueryStart_Click(sender, e);
			}
		}

		/// <summary>
		/// Replaces the IP list with the most frequent inbound client IPs logged in the SQL event
		/// table between the criteria's start and end, optionally narrowed by rule description and
		/// subject. The dates, direction and narrowing texts are passed as parameters; only the row
		/// count is spliced into the SQL. The IPs come back ordered by how often they appear.
		/// </summary>
		public void QueryIPsFromSql(CriteriaData Criteria)
		{
			string sText = "";

			string sFrom = Criteria.m_sStartDateTime;
			string sTo = Criteria.m_sEndDateTime;
			
			// The direction value is sent as the numeric value of the inbound enum, written as a
			// string.
			int iDirection = Convert.ToInt32(eDirections.eInbound);
			string sDirection = iDirection.ToString();
			
			string sNarrowScan;
			// The narrowing clauses are added only for non-empty criteria, and their parameters
			// are added under the same conditions below, so each placeholder in the SQL always has
			// a matching parameter.
			if (Criteria.m_sRuleDesc != "")
			{
				sNarrowScan = " AND (fldEventRuleDesc Like @RuleDesc) ";
			}
			else
			{
				sNarrowScan = " ";
			}

			string sNarrowSubject;
			if (Criteria.m_sSubject != "")
			{
				sNarrowSubject = " AND (fldEventSubject Like @Subject) ";
			}
			else
			{
				sNarrowSubject = " ";
			}

			// SELECT DISTINCT TOP N over the grouped client IPs. With N = 100, the 100 addresses
			// seen most often in accepted, rejected, quarantined, redirected or returned events
			// are loaded.
			string sSQLSelect = "SELECT DISTINCT TOP " + Criteria.m_iTopCount + " fld_EventCIP, Count(fld_EventCIP) as CountOfCIP FROM tblEvent WHERE (fld_EventDateOnly >= @TargetStartDate)         AND (fld_EventDateOnly <= @TargetEndDate)         AND (fld_EventDirection = @Direction)         AND (fldEventSource='PRXPSINK')         AND ((fldEvent Like 'ACCEPT%')                 Or (fldEvent Like 'REJECT%')                 Or (fldEvent Like 'QUARANTINE%')                 Or (fldEvent Like 'REDIRECT%')                 Or (fldEvent Like 'RTNTOSENDER%')) " + sNarrowScan + sNarrowSubject + "GROUP BY fld_EventCIP ORDER BY Count(fld_EventCIP) DESC";

			try
			{
				ShowStatusDlg("Querying server...");

				SqlCommand sqlSelectCmd = new SqlCommand(sSQLSelect, m_scnPraetorLog);
				sqlSelectCmd.CommandType = CommandType.Text;
				sqlSelectCmd.Parameters.Add("@TargetStartDate", sFrom);
				sqlSelectCmd.Parameters.Add("@TargetEndDate", sTo);
				sqlSelectCmd.Parameters.Add("@Direction", sDirection);
				if (Criteria.m_sRuleDesc != "")
				{
					// The wildcards are wrapped around the value, so a rule description "relay"
					// matches any description containing "relay".
					sqlSelectCmd.Parameters.AddWithValue("@RuleDesc", "%" + Criteria.m_sRuleDesc + "%");
				}
				if (Criteria.m_sSubject != "")
				{
					sqlSelectCmd.Parameters.AddWithValue("@Subject", "%" + Criteria.m_sSubject + "%");
				}
				
				lvwIPs.BeginUpdate();
				// The IP list is cleared before querying, so a failed query leaves it empty.
				lvwIPs.Items.Clear();
				m_ServerInfoCollection.ClearIPs();
				lvwIPs.EndUpdate();

				//use sqlclient for sqlserver
				SqlDataAdapter sqlDA = new SqlDataAdapter(sqlSelectCmd);

				// The previous DataSet is disposed and replaced, so table 0 is always this query's
				// result when AddIPItemsFromDS reads it.
				if (m_DS != null)
					m_DS.Dispose();

				m_DS = new DataSet();
				sqlDA.Fill(m_DS, "dsCIPCount");

				// The count is the number of rows returned; AddIPItemsFromDS applies no load
				// limit.
				m_iIPCount = AddIPItemsFromDS();

				sText = String.Format("{0} IP addresses obtained.", m_iIPCount);

				if (m_iIPCount > 0)
				{
					bool bOkToStart = OkToEnableMIPQueryStart();
					EnableQueryButtons("tbtnQueryStart", bOkToStart);
				}
			}
			catch (Exception ex)
			{
				sText = String.Format("ERROR: {0}", ex.Message);
				GiveErrorMsg(sText);
				UpdateStatusPanels(sText);
			}

			HideStatusDlg();

			UpdateStatusPanels(sText);
		}

		#region Methods associated with performance debugging
		/// <summary>
		/// Writes the current IP list to IPLIST.TXT in the data folder, one address per line after
		/// three '#' header lines, in a form ReadIPFile reads back, since it skips '#' lines.
		/// </summary>
		private void menuTestQueryIPs_Click(object sender, System.EventArgs e)
		{
			int iTotalIPs = lvwIPs.Items.Count;

			string sFilePath = String.Format("{0}\\IPLIST.TXT", g_sDataPath);

			StreamWriter FileOut = File.CreateText(sFilePath);

			FileOut.WriteLine("#");
			FileOut.WriteLine(String.Format("#    {0} IPs listed", iTotalIPs));
			FileOut.WriteLine("#");

			foreach (ListViewItem IPAdd in lvwIPs.Items)
			{
				FileOut.WriteLine(IPAdd.SubItems[1].Text);
			}
			FileOut.Close();
		}

		/// <summary>
		/// Writes every checked server's score, rank and statistics to STATS.TXT in the data
		/// folder, overwriting any earlier file.
		/// </summary>
		private void menuTestWriteSvrStats_Click(object sender, System.EventArgs e)
		{
			int iTotalSvrs = m_ServerInfoCollection.Count;

			string sFilePath = String.Format("{0}\\STATS.TXT", g_sDataPath);

			StreamWriter FileOut = File.CreateText(sFilePath);

			FileOut.WriteLine(String.Format("Server, Rank, BL, UL, PctBL, AvgRespTm, NoResp, PctResponded"));

			foreach (ServerInfo SrvInfo in m_ServerInfoCollection)
			{
				if (SrvInfo.m_bChecked)
				{
					string sEachLine = "{0}, {1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}";
					string sRow = String.Format(sEachLine,	SrvInfo.m_sServer,
															SrvInfo.m_lScore,
															SrvInfo.m_iRankScore,
															SrvInfo.m_lFoundCount,
															SrvInfo.m_lNotFoundCount,
															SrvInfo.m_lPctFound,
															SrvInfo.m_lAvgResponseTime,
															SrvInfo.m_lNoResponseCount,
															SrvInfo.m_lPctResponse);

					FileOut.WriteLine(sRow);
				}
			}
			FileOut.Close();
		}

		private void menuTestExport_Click(object sender, System.EventArgs e)
		{
			ReportDlg rptDlg = new ReportDlg(this);
			rptDlg.PrepRpt_ServerStatus(m_ServerInfoCollection, m_QryStats);
			rptDlg.ExportTo_PDF(@"d:\test\serverstats.pdf");
		}

		private void menuTestBC_Click(object sender, System.EventArgs e)
		{
			StartBC();
		}

		#endregion // Methods associated with performance debugging


		/// <summary>
		/// All DNSBL list edits are blocked during a My IPs query; delete also needs a selection.
		/// </summary>
		private void menuDNSBL_Popup(object sender, System.EventArgs e)
		{
			menuDNSBLAdd.Enabled = (m_DNSBLWorker == null);
			menuDNSBLDelete.Enabled = (m_DNSBLWorker == null) && (lvwServers.SelectedItems.Count > 0);
			menuDNSBLCheckAll.Enabled = (m_DNSBLWorker == null);
			menuDNSBLUncheckAll.Enabled = (m_DNSBLWorker == null);
		}

		/// <summary>
		/// Each Checked assignment raises lvwServers_ItemCheck, which applies that handler's rules
		/// row by row, so placeholder servers are left unchecked.
		/// </summary>
		public void SetCheckAll(ListView lvwTarget, bool bCheck)
		{
			lvwTarget.BeginUpdate();
			foreach(ListViewItem item in lvwTarget.Items)
			{
				item.Checked = bCheck;
			}
			lvwTarget.EndUpdate();

			//mark that the data is not logically valid anymore
			EnableMyIPsPreviewRptButtons(false);

		}

		private void menuDNSBLAdd_Click(object sender, System.EventArgs e)
		{
			if (m_DNSBLWorker == null)
			{
				AddNewServer(BLM_DEFAULT_NEWSERVERNAME);
			}
		}

		private void menuDNSBLDelete_Click(object sender, System.EventArgs e)
		{
			if (m_DNSBLWorker == null)
			{
				DeleteSelectedServers();
			}
		}

		/// <summary>
		/// All three conditions are needed: no running query, at least one loaded IP and at least
		/// one checked server in the collection.
		/// </summary>
		private bool OkToEnableMIPQueryStart()
		{
			bool bResult = ((m_DNSBLWorker == null) && (m_ServerInfoCollection.m_IPAddrColl.Count > 0) && (m_ServerInfoCollection.CheckedCount > 0));
			return bResult;
		}

		private bool OkToEnableMMSQueryStart()
		{
			bool bResult = ((m_MMSWorker == null) && (m_Settings.m_MailSvrColl.Count > 0));
			return bResult;
		}

		private void menuDNSBLCheckAll_Click(object sender, System.EventArgs e)
		{
			SetCheckAll(lvwServers, true);
			bool bOkToStart = OkToEnableMIPQueryStart();
			EnableQueryButtons("tbtnQueryStart", bOkToStart);
		}

		/// <summary>
		/// Nothing is checked afterwards, so start is disabled directly without re-evaluating.
		/// </summary>
		private void menuDNSBLUncheckAll_Click(object sender, System.EventArgs e)
		{
			SetCheckAll(lvwServers, false);
			EnableQueryButtons("tbtnQueryStart", false);
		}

		private void menuHelp_Popup(object sender, System.EventArgs e)
		{
		}

		private void menuHelpHowTo_Click(object sender, System.EventArgs e)
		{
			string sHowToURL = m_FSet.Value(BLMFeature.FS_HOWTO_URL);

			ShowHelpURL(sHowToURL);
		}

		private void menuHelpHome_Click(object sender, System.EventArgs e)
		{
			string sHome = m_FSet.Value(BLMFeature.FS_HOME_URL);
			ShowHelpURL(sHome);
		}

		/// <summary>
		/// Opens the URL by starting a browser process with the URL as its argument.
		/// </summary>
		private void ShowHelpURL(string sURL)
		{
			Process.Start("IExplore.exe", sURL);
		}

		private void menuHelpSupport_Click(object sender, System.EventArgs e)
		{
			string sSupportURL = m_FSet.Value(BLMFeature.FS_SUPPORT_URL);
			ShowHelpURL(sSupportURL);
		}
		/// <summary>
		/// The feature set supplies a URL template whose {0} receives the "major.minor.build"
		/// version string.
		/// </summary>
		private void menuHelpCheckForUpdates_Click(object sender, System.EventArgs e)
		{
			string sCurVersion = GetVersionString();

			string sTplUpdatesURL = m_FSet.Value(BLMFeature.FS_UPDATES_URLTPL);
			string sUpdatesURL = String.Format(sTplUpdatesURL, sCurVersion);

			ShowHelpURL(sUpdatesURL);
		}
		private void menuHelpSubmitComments_Click(object sender, System.EventArgs e)
		{
			string sComments = m_FSet.Value(BLMFeature.FS_COMMENTS_URL);
			
			ShowHelpURL(sComments);
		}
		
		private void menuHelpLicense_Click(object sender, System.EventArgs e)
		{
			string sLicense = m_FSet.Value(BLMFeature.FS_LICENSE_URL);
			
			ShowHelpURL(sLicense);
		}

		private void menuHelpViewSponsors_Click(object sender, System.EventArgs e)
		{
			string sSponsors = m_FSet.Value(BLMFeature.FS_SPONSORS_URL);
			
			ShowHelpURL(sSponsors);
		}

		private void menuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutDlg Dlg = new AboutDlg(this);
			Dlg.ShowDialog();
		}

		/// <summary>
		/// Opens only the general settings page; unlike the File menu it leaves a running My Mail
		/// Servers pass alone.
		/// </summary>
		private void menuRegister_Click(object sender, EventArgs e)
		{
			m_bInSettingsDlg = true;
			SettingsDlg Dlg = new SettingsDlg(this, ref m_Settings, SettingsDlg.TPAGE_GENERAL, SettingsDlg.TPAGE_GENERAL);
			if (Dlg.ShowDialog() == DialogResult.OK)
			{
				HandleChangeInSettings(Dlg);
			}
			m_bInSettingsDlg = false;
		}

		private void menuUpgrade_Click(object sender, EventArgs e)
		{
			string sUpgrade = m_FSet.Value(BLMFeature.FS_UPGRADE_URL);
			
			ShowHelpURL(sUpgrade);
		}

		#region "Export+Prev RPT" methods
		/// <summary>
		/// Shows the best-combination report when the feature allows it, and otherwise a sample
		/// image of the report. The report buttons are disabled while the modal preview is open and
		/// enabled again after it closes.
		/// </summary>
		private void PreviewRpt_BestCombo()
		{
			if (m_FSet.Has(BLMFeature.FS_ALLOW_BCREPORT))
			{
				//mark that the data is not logically valid anymore
				EnableMyIPsPreviewRptButtons(false);			
				ShowStatusDlg("Generating report...");

				ReportDlg BestComboRpt = new ReportDlg(this);
				BestComboRpt.PrepRpt_BestCombinations(ref m_ServerInfoCollection, m_sBestComboColl);
				BestComboRpt.ShowDialog();

				HideStatusDlg();

				EnableMyIPsPreviewRptButtons(true);
			}
			else
			{
				SampleReportDlg Dlg =
					new SampleReportDlg("Best Combination",
					@"http://www.vendor.example/blmpro/Info/BLMBestCombo.htm",
					@"DNSBLTracker.rptBestCombinations.jpg");
				Dlg.ShowDialog();
			}
		}

		private void PreviewRpt_Matrix()
		{
			if (m_FSet.Has(BLMFeature.FS_ALLOW_OMREPORT))
			{
				//mark that the data is not logically valid anymore
				EnableMyIPsPreviewRptButtons(false);			
				ShowStatusDlg("Generating report...");

				ReportDlg OverlapMatrixRpt = new ReportDlg(this);
				OverlapMatrixRpt.PrepRpt_OverlapMatrix(ref m_ServerInfoCollection);
				OverlapMatrixRpt.ShowDialog();

				HideStatusDlg();

				EnableMyIPsPreviewRptButtons(true);
			}
			else
			{
				SampleReportDlg Dlg =
				new SampleReportDlg("Common IP (overlap) Matrix",
					@"http://www.vendor.example/blmpro/Info/BLMOverlap.htm",
					@"DNSBLTracker.rptOverlapMatrix.jpg");
				Dlg.ShowDialog();
			}
		}

		private void PreviewRpt_MMSSummary()
		{
			//mark that the data is not logically valid anymore
			EnableMMSPreviewRptButtons(false);			
			ShowStatusDlg("Generating report...");

			ReportDlg MMSSummaryRpt = new ReportDlg(this);

			MMSSummaryRpt.PrepRpt_MyMailServersSummary(ref m_Settings.m_MailSvrColl, lvwBlacklistedSvrs.Items, m_MMSQryStats);
			MMSSummaryRpt.ShowDialog();

			HideStatusDlg();

			EnableMMSPreviewRptButtons(true);
		}

		/// <summary>
		/// Builds five temporary files under one timestamp: the server status PDF, the IP and DNSBL
		/// CSVs, and the best-combination and overlap PDFs. It mails them to the configured address
		/// and deletes all five afterwards, whether or not mailing worked. It does nothing when no
		/// address is configured.
		/// </summary>
		private void EmailRpt_MIPReports(AnalyzeQueries AQ)
		{
			if (m_Settings.m_sEmailAddress == null || m_Settings.m_sEmailAddress == "")
			{
				return;
			}

			bool bShowStatus = false;

			if (bShowStatus) 
			{
				ShowStatusDlg("Generating summary report...");
			}


			DateTime Now = DateTime.Now;
			// All five names share a timestamp down to fractions of a second and differ by suffix,
			// so one run's files never collide.
			string sRptName  = String.Format("{0}\\{1}.PDF", Path.GetTempPath(), Now.ToString("yyyyMMdd-HHmmss-fffff"));
			string sIPname   = String.Format("{0}\\{1}-IP.CSV", Path.GetTempPath(), Now.ToString("yyyyMMdd-HHmmss-fffff"));
			string sDNSname  = String.Format("{0}\\{1}-DNS.CSV", Path.GetTempPath(), Now.ToString("yyyyMMdd-HHmmss-fffff"));
			string sBCname   = String.Format("{0}\\{1}-BC.PDF", Path.GetTempPath(), Now.ToString("yyyyMMdd-HHmmss-fffff"));
			string sOMname   = String.Format("{0}\\{1}-OM.PDF", Path.GetTempPath(), Now.ToString("yyyyMMdd-HHmmss-fffff"));


			//Generate the report file and then delete it
			ReportDlg Rpt = new ReportDlg(this);
			Rpt.PrepRpt_ServerStatus(m_ServerInfoCollection, m_QryStats);
			Rpt.ExportTo_PDF(sRptName);

			//Attach CSV files also
			ExportCSV_IPStats(sIPname);
			ExportCSV_DNSBLStats(sDNSname);

			// MailReport receives the attachment paths as one string separated by '|'.
			string sBCAttach = String.Format("{0}|{1}|{2}|{3}|{4}", sRptName, sIPname, sDNSname, sBCname, sOMname);

			Rpt.PrepRpt_BestCombinations(ref m_ServerInfoCollection, m_sBestComboColl);
			Rpt.ExportTo_PDF(sBCname);

			Rpt.PrepRpt_OverlapMatrix(ref m_ServerInfoCollection);
			Rpt.ExportTo_PDF(sOMname);

			//create standard email
			string sBCC = m_Settings.m_sEmailAddress;
			string sTo = sBCC;
			string sCFile = "";
			string sSubject = String.Format("BL-Monitor Report for query started on {0}", m_QryStats.m_dtStart.ToString());
			string sIssueText = (AQ.HasIssues) ? AQ.IssuesText.Replace("\r", "") : "";
			string sEmBody = String.Format("\n\nThe attached report and CSV files were generated by BL-Monitor.\n\n{0}", sIssueText);

			if (bShowStatus)
			{
				ShowStatusDlg(String.Format("Emailing report to: {0}...", sTo));
			}

			MailHelper Mess = new MailHelper();

			bool bEmailStat = Mess.MailReport(sBCC, sTo, sCFile, sSubject, sEmBody, sBCAttach);

			// The second mail, with only the status PDF and the DNSBL CSV, is sent only when the
			// first one succeeded and the setting asks for it.
			if (bEmailStat)
			{
				if (m_Settings.m_bAutoEmailMIPReportsToCMS)
				{
					if (bShowStatus)
					{
						ShowStatusDlg("Emailing report to Vendorco...");
					}

					string sSoftAtt = String.Format("{0}|{1}", sRptName, sDNSname);
					Mess.MailReport(sBCC, "BLMStats@vendor.example", sCFile, sSubject, sEmBody, sSoftAtt);
				}
			}
			else
			{
				GiveErrorMsg(Mess.m_sError);
			}


			if (bShowStatus)
			{
				HideStatusDlg();
			}

			//Clean up temporary files created
			File.Delete(sRptName);
			File.Delete(sIPname);
			File.Delete(sDNSname);
			File.Delete(sBCname);
			File.Delete(sOMname);
		}

		/// <summary>
		/// Exports the My Mail Servers summary to a temporary PDF, mails it to the configured
		/// address (used as both the BCC and the To recipient), logs the outcome, and deletes the
		/// PDF. Returns whether the mail was sent.
		/// </summary>
		private bool EmailRpt_MMSSummary()
		{
			bool bResult = false;
			lvwMyServerSts.AddTSText("Generating summary report...", Color.Blue);

			DateTime Now = DateTime.Now;
			string sAttachPath  = String.Format("{0}\\{1}.PDF", Path.GetTempPath(), Now.ToString("yyyyMMdd-HHmmss-fffff"));

			string sSubject = String.Format("BL-Monitor Report for My Mail Server queries started on {0}",
				m_MMSQryStats.m_dtStart.ToString());
			string sBody = String.Format("\n\nThe attached report was generated by BL-Monitor.\n\n");

			ReportDlg MMSSummaryRpt = new ReportDlg(this);
			MMSSummaryRpt.PrepRpt_MyMailServersSummary(ref m_Settings.m_MailSvrColl, lvwBlacklistedSvrs.Items, m_MMSQryStats);
			MMSSummaryRpt.ExportTo_PDF(sAttachPath);

			MailHelper Mess = new MailHelper();
			bResult = Mess.MailReport(m_Settings.m_sEmailAddress, m_Settings.m_sEmailAddress, "" , sSubject, sBody, sAttachPath);

			if (bResult)
			{
				string sResult = String.Format("Emailed report to: {0}", m_Settings.m_sEmailAddress);
				lvwMyServerSts.AddTSText(sResult, Color.Blue);
			}
			else
			{
				GiveErrorMsg(Mess.m_sError);
			}
			
			File.Delete(sAttachPath);

			m_bEmailSummary = false;

			return bResult;
		}
#endregion

		/// <summary>
		/// Toolbar buttons are identified by their Tag string. Start and stop swap visibility
		/// (buttons 0 and 1) before calling the same handlers as the Query menu.
		/// </summary>
		private void tbarMyIPs_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				case "tbtnQueryStart":
					e.Button.Visible = false;
					tbarMyIPs.Buttons[1].Visible = true;
					menuQueryStart_Click(sender, null);
					break;
				case "tbtnQueryStop":
					e.Button.Visible = false;
					tbarMyIPs.Buttons[0].Visible = true;
					menuQueryStop_Click(sender, null);
					break;
				case "tbtnPreviewBestComboRpt":
					PreviewRpt_BestCombo();
					break;
				case "tbtnPreviewMatrixRpt":
					PreviewRpt_Matrix();
					break;
				case "tbtnMIPSettings":
					menuFileSettings_Click(sender, null);
					break;
			}
		}

		private void menuTestSettings_Click(object sender, System.EventArgs e)
		{
			SettingsDlg Dlg = new SettingsDlg(this, ref m_Settings, SettingsDlg.TPAGE_ALL, SettingsDlg.TPAGE_SQLCONNECTION);
			Dlg.ShowDialog();
		}

		/// <summary>
		/// Same pattern as the My IPs toolbar, for the My Mail Servers buttons.
		/// </summary>
		private void tbarMyServers_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			switch(e.Button.Tag.ToString())
			{
				case "tbtnMMSQueryStart":
					e.Button.Visible = false;
					tbarMyServers.Buttons[1].Visible = true;
					menuQueryStart_Click(sender, null);
					break;
				case "tbtnMMSQueryStop":
					e.Button.Visible = false;
					tbarMyServers.Buttons[0].Visible = true;
					menuQueryStop_Click(sender, null);
					break;
				case "tbtnPreviewMMSSummaryRpt":
					PreviewRpt_MMSSummary();
					break;
				case "tbtnMMSSettings":
					menuFileSettings_Click(sender, null);
					break;
			}
		}

		/// <summary>
		/// On the My Mail Servers tab the summary report button is enabled only after a finished
		/// pass with no worker running.
		/// </summary>
		private void tabMain_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch(tabMain.SelectedTab.Name)
			{
				case "pgMyIPs":
					break;
				case "pgMyServers":
					if ((m_MMSWorker == null) && (m_MMSQryStats.m_bCompleted == true))
					{
						EnableMMSPreviewRptButtons(true);
					}
					else
					{
						EnableMMSPreviewRptButtons(false);
					}
					break;
			}
		}
		private void stsBar_DrawItem(object sender, System.Windows.Forms.StatusBarDrawItemEventArgs sbdevent)
		{
			//We want this message pump safeguard to avoid 'appdomaindisposed' exceptions after the drawitem event is sent,
			//but the application is shutting down
			if (!m_bClosing)
			{
				if (sbdevent.Panel == stsPanelAnimation)
				{
					stsPanelAnimation.DrawItem(sbdevent);
				}
			}
		}

		private string GetDefaultAd()
		{
			string sDefaultAd = "";

			string sFilePath = String.Format("{0}\\{1}", g_sDataPath, m_FSet.Value(BLMFeature.FS_DEFAULT_ADFILE));
			if (File.Exists(sFilePath))
			{
				sDefaultAd = String.Format("file://{0}", sFilePath);
			}
			else
			{
				sDefaultAd = "about:blank";
			}

			return sDefaultAd;
		}

		/// <summary>
		/// A failed ad page is replaced with the local default ad; if that file is missing too, the
		/// browser goes to about:blank.
		/// </summary>
		private void webMyIPs_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
		{
			//Handle inaccessible website by showing the default ad
			webMyIPs.Navigate(GetDefaultAd());
		}

		private void webMyMailServers_NavigateError(object sender, AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent e)
		{
			//Handle inaccessible website by showing the default ad
			webMyMailServers.Navigate(GetDefaultAd());
		}

	}
}
