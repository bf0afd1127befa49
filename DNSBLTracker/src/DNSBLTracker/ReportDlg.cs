using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System;
using System.Collections.Specialized;
using System.Data;
using System.IO;

using CMS.Utils;		// SetTheory etc..

namespace DNSBLTracker
{
	/// <summary>
	/// Dialog that hosts the report viewer and the report export functions.
	/// </summary>
	public class ReportDlg : System.Windows.Forms.Form
	{
		public enum ReportID							{	RPT_NONE,
															RPT_SERVERSTATS,
															RPT_MYMAILSERVERS,
															RPT_MYMAILSERVERSSUMMARY,
															RPT_BESTCOMBINATIONS,
															RPT_OVERLAPMATRIX} ;


		private CrystalDecisions.Windows.Forms.CrystalReportViewer RptVwr;
		private rptServerStats rptServerStats;
		private rptMyMailServers rptMyMailServers;
		private rptMyMailServersSummary rptMyMailServersSummary;
		private rptBestCombinations rptBestCombos;
		private rptOverlapMatrix rptOverlapMatrix;

		private System.Windows.Forms.PrintDialog m_PrintDlg;

		public frmMain			m_MainForm;	
		public	ReportID		m_RptID;

		public	ServerInfoCollection	m_SvrInfoColl;
		public	ServerDS				m_dsServer;
		public	QueryStats				m_QryStats;

		public	ListView.ListViewItemCollection	m_BlacklistedSvrColl;
		public	MailServerCollection			m_MailSvrColl;
		public	DatedTextDS						m_dsMyMailServers;
		public	QueryStats						m_MMSQryStats;
		public	MyMailServersSummaryDS			m_dsMyMailServersSummary;

		public	BestCombinationsDS			m_dsBestCombos;
		public	StringCollection			m_sBestCombosColl;

		public	OverlapMatrixDS		m_dsOverlapMatrix;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ReportDlg( frmMain MainForm )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_MainForm = MainForm;
			// Stays RPT_NONE until a PrepRpt method runs. Until then, printing falls back to
			// rptServerStats and the exports do nothing.
			m_RptID = ReportID.RPT_NONE;
			RptVwr.Zoom( 2 );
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ReportDlg));
			this.RptVwr = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
			this.rptServerStats = new rptServerStats();
			this.m_PrintDlg = new System.Windows.Forms.PrintDialog();
			this.SuspendLayout();
			// 
			// RptVwr
			// 
			this.RptVwr.ActiveViewIndex = -1;
			this.RptVwr.DisplayGroupTree = false;
			this.RptVwr.Dock = System.Windows.Forms.DockStyle.Fill;
			this.RptVwr.Location = new System.Drawing.Point(0, 0);
			this.RptVwr.Name = "RptVwr";
			this.RptVwr.ReportSource = null;
			this.RptVwr.ShowGroupTreeButton = false;
			this.RptVwr.ShowRefreshButton = false;
			this.RptVwr.ShowTextSearchButton = false;
			this.RptVwr.Size = new System.Drawing.Size(824, 526);
			this.RptVwr.TabIndex = 0;
			// 
			// rptServerStats
			// 
			this.rptServerStats.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.DefaultPaperOrientation;
			this.rptServerStats.PrintOptions.PaperSize = CrystalDecisions.Shared.PaperSize.DefaultPaperSize;
			this.rptServerStats.PrintOptions.PaperSource = CrystalDecisions.Shared.PaperSource.Upper;
			this.rptServerStats.PrintOptions.PrinterDuplex = CrystalDecisions.Shared.PrinterDuplex.Default;
			this.rptServerStats.InitReport += new System.EventHandler(this.rptServerStats_InitReport);
			// 
			// ReportDlg
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(824, 526);
			this.Controls.Add(this.RptVwr);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ReportDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Summary";
			this.Load += new System.EventHandler(this.ReportDlg_Load);
			this.ResumeLayout(false);

		}
		#endregion

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		InitializeReportClass									|
		//	|	sCaller:														|
		//	|		Private Function										|
		//	|	sLogic:															|
		//	|		Sets the Report Levels										|
		//	`-----------------------------------------------------------------'
		private void InitializeReportClass(ReportClass Rpt)
		{
			// The same print options the designer sets on rptServerStats, so reports created at
			// runtime print the same way.
			Rpt.PrintOptions.PaperOrientation	= PaperOrientation.DefaultPaperOrientation;
			Rpt.PrintOptions.PaperSize			= PaperSize.DefaultPaperSize;
			Rpt.PrintOptions.PaperSource		= PaperSource.Upper;
			Rpt.PrintOptions.PrinterDuplex		= PrinterDuplex.Default;
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		ReportDlg_Load											|
		//	|	sCaller:														|
		//	|		Event of the same name (from Form)						|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		private void ReportDlg_Load(object sender, System.EventArgs e)
		{
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		FillDS_FromDTLVI_Collection								|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Fills in the desinated Dataset with entries from the	|
		//	|		passed Datestamped Text ListViewItemCollection			|
		//	`-----------------------------------------------------------------'
		public void FillDS_FromDTLVI_Collection(DataSet dsTarget, String sTableName,
												ListView.ListViewItemCollection lviColl)
		{
			foreach( ListViewItem lvi in lviColl )
			{
				// SubItems[0] is the item's own text, so two sub-items are needed to get a second
				// column. Items with fewer are skipped.
				if( lvi.SubItems.Count >= 2 )
				{
					AddDatedTextRow( dsTarget, sTableName, lvi.Text, lvi.SubItems[1].Text );
				}
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		AddDatedTextRow											|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Adds a row to a Dated-Text DS						|
		//	`-----------------------------------------------------------------'
		public void AddDatedTextRow( DataSet dsTarget, String sTableName, String sDate, String sText )
		{
			// The table must exist with Date and Text columns. A missing table name gives null
			// here, and the next line throws.
			DataTable	dt		= dsTarget.Tables[sTableName];
			DataRow		dr		= dt.NewRow();

			dr["Date"] = sDate;
			dr["Text"] = sText;
			dt.Rows.Add( dr );
		}

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		FillDS_FromBLDTLVI_Collection							|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Fills in the desinated Dataset with entries from the	|
		//	|		passed Datestamped Text ListViewItemCollection			|
		//	|		Version for the BLLog										|
		//	`-----------------------------------------------------------------'
		public void FillDS_FromBLDTLVI_Collection(DataSet dsTarget, String sTableName,
												ListView.ListViewItemCollection lviColl)
		{
			foreach( ListViewItem lvi in lviColl )
			{
				if( lvi.SubItems.Count >= 2 )
				{
					AddBLLogRow( dsTarget, sTableName, lvi.Text, lvi.SubItems[1].Text );
				}
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		AddBLLogRow												|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Adds a row to Datestamped Text DS that's been			|
		//	|		enhanced to remove the IP address from the passed		|
		//	|		Text (the first parm) and save it in a new column		|
		//	`-----------------------------------------------------------------'
		public void AddBLLogRow( DataSet dsTarget, String sTableName, String sDate, String sText )
		{
			DataTable	dt		= dsTarget.Tables[sTableName];
			DataRow		dr		= dt.NewRow();
			String		sIP		= "";
			// The IP is the trimmed text before the first '('. With no '(' or with '(' at position
			// 0, the IP column stays empty. Example: "host1 (list)" gives "host1".
			int			iPos	= sText.IndexOf( '(' );

			if( iPos > 0 )
			{
				sIP = sText.Substring( 0, iPos );
				sIP = sIP.Trim();
			}

			dr["Date"] = sDate;
			dr["Text"] = sText;
			dr["IP"] = sIP;

			dt.Rows.Add( dr );
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		FillDS_FromMailServer_Collection						|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Fills in the desinated Dataset with entries from the	|
		//	|		passed ListViewItemCollection							|
		//	`-----------------------------------------------------------------'
		public void FillDS_FromMailServer_Collection(MyMailServersSummaryDS dsTarget,
													 String sTableName,
													 ref MailServerCollection MailSvrColl)
		{
			foreach( MailServerInfo msi in MailSvrColl )
			{
				AddMailServerRow( dsTarget, sTableName, msi );
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		AddMailServerRow										|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Adds a row to a Mail Server DS						|
		//	`-----------------------------------------------------------------'
		public void AddMailServerRow(DataSet dsTarget, String sTableName, MailServerInfo MailSvr)
		{
			// Column names must match the typed dataset's table, or the indexer throws.
			DataTable	dt		= dsTarget.Tables[sTableName];
			DataRow		dr		= dt.NewRow();

			dr["Name"] = MailSvr.m_sServerName;
			dr["IP"] = MailSvr.m_sIP;
			dr["Description"] = MailSvr.m_sDesc;
			dr["Blacklisted"] = MailSvr.m_bBlacklisted;
			dt.Rows.Add( dr );
		}



		//.................................................................
		//.................................................................
		//
		//                      Server Stats
		//
		//.................................................................
		//.................................................................

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		PrepRpt_ServerStatus									|
		//	|	sCaller:														|
		//	|		External														|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void PrepRpt_ServerStatus(ServerInfoCollection SvrInfoColl, QueryStats QryStats)
		{
			this.m_RptID		= ReportID.RPT_SERVERSTATS;
			this.m_QryStats		= QryStats;
			this.m_SvrInfoColl	= SvrInfoColl;
			// The Init method reads the fields assigned above, so they must be set first.
			InitRpt_ServerStatus();
		}

		public void InitRpt_ServerStatus()
		{
			// Each call builds a new report object and a new dataset, so re-running rebuilds from
			// the stored fields instead of adding rows to old ones.
			this.rptServerStats = new rptServerStats();
			InitializeReportClass(this.rptServerStats);

			this.m_dsServer = new ServerDS();
			FillDS_FromServerCollection();

		    this.rptServerStats.SetDataSource( this.m_dsServer );

			if( m_QryStats != null )
			{
				String sTemp = "";

				this.rptServerStats.SetParameterValue( "@QryStartedOn", m_QryStats.m_dtStart.ToString() );
				this.rptServerStats.SetParameterValue( "@Duration", m_QryStats.m_sDuration );
				this.rptServerStats.SetParameterValue( "@TotalIPs", m_QryStats.m_iTotalIPs.ToString() );

				// Example: 7 blacklisted out of 40 IPs gives "7 (17.5%)".
				sTemp = String.Format( "{0} ({1}%)", m_QryStats.m_iBlacklistCount,
								((float)(m_QryStats.m_iBlacklistCount * 100.0f / m_QryStats.m_iTotalIPs)).ToString( "F01") );

				this.rptServerStats.SetParameterValue( "@TotalBlacklisted", sTemp );

				// Three decimals plus an 's' suffix, e.g. 0.25 becomes "0.250s".
				sTemp = String.Format( "{0}s", m_QryStats.m_fAvgQryTime.ToString( "F03" ) );
				this.rptServerStats.SetParameterValue( "@AvgQryTime", sTemp );
			}
			else
			{
				// The placeholders give every report parameter a value. The exports catch
				// ParameterFieldCurrentValueException, which Crystal raises when a parameter has
				// none.
				this.rptServerStats.SetParameterValue( "@QryStartedOn", "????");
				this.rptServerStats.SetParameterValue( "@Duration", "????");
				this.rptServerStats.SetParameterValue( "@TotalIPs", "????");
				this.rptServerStats.SetParameterValue( "@TotalBlacklisted", "????");
				this.rptServerStats.SetParameterValue( "@AvgQryTime", "????");
			}

			m_MainForm.HideStatusDlg();
			this.RptVwr.ReportSource = this.rptServerStats;
			this.RptVwr.Zoom( 1 );
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		FillDS_FromServerCollection								|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Fills in the desinated Dataset with entries from the	|
		//	|		passed ServerInfoCollection								|
		//	`-----------------------------------------------------------------'
		public void FillDS_FromServerCollection( )
		{
			foreach( ServerInfo ServerInfo in m_SvrInfoColl )
			{
				// Only checked servers appear in the report.
				if( ServerInfo.m_bChecked )
				{
					AddServerRow( m_dsServer, ServerInfo );
				}
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		AddServerRow											|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Adds a row to a Server DS							|
		//	`-----------------------------------------------------------------'
		private void AddServerRow( DataSet dsTarget, ServerInfo SvrInfo )
		{
			// Column names must match tblServer in the dataset, or the indexer throws.
			DataTable	dt		= dsTarget.Tables["tblServer"];
			DataRow		dr		= dt.NewRow();

			dr["Name"]					= SvrInfo.m_sServer;
            dr["Score"]					= SvrInfo.m_lScore;
			dr["BlacklistedCount"]		= SvrInfo.m_lFoundCount;
			dr["UnlistedCount"]			= SvrInfo.m_lNotFoundCount;
			dr["PctBlacklisted"]		= SvrInfo.m_lPctFound;
			dr["AvgResponseTime"]		= SvrInfo.m_lAvgResponseTime;
			dr["NoResponseCount"]		= SvrInfo.m_lNoResponseCount;
			dr["PctResponded"]			= SvrInfo.m_lPctResponse;

			dr["RankScore"]				= SvrInfo.m_iRankScore;
			dr["RankBL"]				= SvrInfo.m_iRankBL;
			dr["RankResponseTime"]		= SvrInfo.m_iRankResponseTime;

			dt.Rows.Add( dr );
		}



		//.................................................................
		//.................................................................
		//
		//                      Report1 Specific
		//
		//.................................................................
		//.................................................................
		private void rptServerStats_InitReport(object sender, System.EventArgs e)
		{
		
		}


		//.................................................................
		//.................................................................
		//
		//                      My Mail Servers Report
		//
		//.................................................................
		//.................................................................

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		PrepRpt_MyMailServers									|
		//	|	sCaller:														|
		//	|		External														|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void PrepRpt_MyMailServers(ref MailServerCollection MailSvrColl,
										  ListView.ListViewItemCollection ItemColl,
										  QueryStats MMSQryStats)
		{
			this.m_RptID				= ReportID.RPT_MYMAILSERVERS;
			this.m_MailSvrColl			= MailSvrColl;
			this.m_BlacklistedSvrColl	= ItemColl;
			this.m_MMSQryStats			= MMSQryStats;
			InitRpt_MyMailServers();
		}

		public void InitRpt_MyMailServers()
		{
			this.rptMyMailServers = new rptMyMailServers();
			InitializeReportClass(this.rptMyMailServers);

			this.m_dsMyMailServers = new DatedTextDS();

			FillDS_FromDTLVI_Collection(this.m_dsMyMailServers, "tblDatedText", 
										this.m_BlacklistedSvrColl );


			this.rptMyMailServers.SetDataSource( this.m_dsMyMailServers );

			if( m_MMSQryStats != null )
			{
				String sTemp = "";

				this.rptMyMailServers.SetParameterValue( "@QryStartedOn", m_MMSQryStats.m_dtStart.ToString() );
				this.rptMyMailServers.SetParameterValue( "@Duration", m_MMSQryStats.m_sDuration );
				this.rptMyMailServers.SetParameterValue( "@TotalIPs", m_MMSQryStats.m_iTotalIPs.ToString() );

				int iBLCount = m_MailSvrColl.BlacklistCount;
				// The count and the percentage come from the mail server collection, not from the
				// IP total in the query stats.
				sTemp = String.Format( "{0} ({1}%)", iBLCount,
										((float)(iBLCount * 100.0f / m_MailSvrColl.Count)).ToString( "F01") );

				this.rptMyMailServers.SetParameterValue( "@TotalBlacklisted", sTemp );

				sTemp = String.Format( "{0}s", m_MMSQryStats.m_fAvgQryTime.ToString( "F03" ) );
				this.rptMyMailServers.SetParameterValue( "@AvgQryTime", sTemp );
			}
			else
			{
				this.rptMyMailServers.SetParameterValue( "@QryStartedOn", "????");
				this.rptMyMailServers.SetParameterValue( "@Duration", "????");
				this.rptMyMailServers.SetParameterValue( "@TotalIPs", "????");
				this.rptMyMailServers.SetParameterValue( "@TotalBlacklisted", "????");
				this.rptMyMailServers.SetParameterValue( "@AvgQryTime", "????");
			}

			m_MainForm.HideStatusDlg();
			this.RptVwr.ReportSource = this.rptMyMailServers;
			this.RptVwr.Zoom( 1 );
		}





		//.................................................................
		//.................................................................
		//
		//                      My Mail Servers Summary Report
		//
		//.................................................................
		//.................................................................

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		PrepRpt_MyMailServersSummary							|
		//	|	sCaller:														|
		//	|		External														|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void PrepRpt_MyMailServersSummary(ref MailServerCollection MailSvrColl,
												 ListView.ListViewItemCollection ItemColl,
												 QueryStats MMSQryStats)
		{
			this.m_RptID				= ReportID.RPT_MYMAILSERVERSSUMMARY;
			this.m_MailSvrColl			= MailSvrColl;
			this.m_BlacklistedSvrColl	= ItemColl;
			this.m_MMSQryStats			= MMSQryStats;
			InitRpt_MyMailServersSummary();
		}

		public void InitRpt_MyMailServersSummary()
		{
			this.rptMyMailServersSummary = new rptMyMailServersSummary();
			InitializeReportClass(this.rptMyMailServersSummary);

			// A single dataset holds tblMailServer from the collection and tblBLLog from the list
			// items. The summary report reads both.
			this.m_dsMyMailServersSummary = new MyMailServersSummaryDS();

			FillDS_FromMailServer_Collection(this.m_dsMyMailServersSummary,
											"tblMailServer", ref m_MailSvrColl );

			FillDS_FromBLDTLVI_Collection(this.m_dsMyMailServersSummary, "tblBLLog", 
											this.m_BlacklistedSvrColl );


			this.rptMyMailServersSummary.SetDataSource( this.m_dsMyMailServersSummary );

			if( m_MMSQryStats != null )
			{
				String sTemp = "";

				this.rptMyMailServersSummary.SetParameterValue( "@QryStartedOn", m_MMSQryStats.m_dtStart.ToString() );
				this.rptMyMailServersSummary.SetParameterValue( "@Duration", m_MMSQryStats.m_sDuration );
				this.rptMyMailServersSummary.SetParameterValue( "@TotalIPs", m_MMSQryStats.m_iTotalIPs.ToString() );

				int iBLCount = m_MailSvrColl.BlacklistCount;
				sTemp = String.Format( "{0} ({1}%)", iBLCount,
										((float)(iBLCount * 100.0f / m_MailSvrColl.Count)).ToString( "F01") );

				this.rptMyMailServersSummary.SetParameterValue( "@TotalBlacklisted", sTemp );

				sTemp = String.Format( "{0}s", m_MMSQryStats.m_fAvgQryTime.ToString( "F03" ) );
				this.rptMyMailServersSummary.SetParameterValue( "@AvgQryTime", sTemp );
			}
			else
			{
				this.rptMyMailServersSummary.SetParameterValue( "@QryStartedOn", "????");
				this.rptMyMailServersSummary.SetParameterValue( "@Duration", "????");
				this.rptMyMailServersSummary.SetParameterValue( "@TotalIPs", "????");
				this.rptMyMailServersSummary.SetParameterValue( "@TotalBlacklisted", "????");
				this.rptMyMailServersSummary.SetParameterValue( "@AvgQryTime", "????");
			}

			m_MainForm.HideStatusDlg();
			this.RptVwr.ReportSource = this.rptMyMailServersSummary;
			this.RptVwr.Zoom( 1 );
		}




		//.................................................................
		//.................................................................
		//
		//                      Best Combinations Report
		//
		//.................................................................
		//.................................................................

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		PrepRpt_BestCombinations								|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void PrepRpt_BestCombinations(ref ServerInfoCollection SvrInfoColl,
											 StringCollection sBestCombosColl)
		{
			this.m_RptID				= ReportID.RPT_BESTCOMBINATIONS;
			this.m_SvrInfoColl			= SvrInfoColl;
			this.m_sBestCombosColl		= sBestCombosColl;

			InitRpt_BestCombinations();
		}

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		CountTotalIPsFromSvrInfoCollection						|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Only need to concern ourselves with IP count as not		|
		//	|		every DNSBL queried may have responded, so just find	|
		//	|		the first checked DNSBL and take its count of IPs		|
		//	`-----------------------------------------------------------------'
		public int CountTotalIPsFromSvrInfoCollection()
		{
			int iRetVal = 0;
			int ii, iCnt = this.m_SvrInfoColl.Count;

			for( ii=0; ii<iCnt; ii++ )
			{
				ServerInfo svi = m_SvrInfoColl[ii];
				if( svi.m_bChecked )
				{
					// Takes the IP count of the first checked server. The result is 0 when none is
					// checked or the collection is empty.
					iRetVal = svi.m_IPInfoColl.Count;
					break;
				}
			}

			return iRetVal;
		}

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		DetServerContributions									|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Given a pointer to a combo, determine the likes of		|
		//	|		"DNSBL 1 Blacklisted 5 IPs though my servers, DNSBL 2	|
		//	|		wasn't alone in blacklisting an additional 2, DNSBL 3	|
		//	|		not alone in blacklisting an additional 1...".			|
		//	|		The 'not alone' part is important as we want to indicate|
		//	|		the contribution per DNSBL.								|
		//	|																|
		//	|		DNSBL		Total BL									|
		//	|		---------	--------									|
		//	|		DNSBL 1			5										|
		//	|		DNSBL 2			2										|
		//	|		DNSBL 3			1										|
		//	|		THese are the items returned as an array of ints		|
		//	|		`-----------------------------------------------------------------'
		public int[] DetServerContributions(ref int[] iSvrComboArr)
		{
			// The combo needs at least one member, because element 0 is read below with no check.
			int iComboCnt = iSvrComboArr.GetLength(0);

			DescendingBLComparer	dbc = new DescendingBLComparer( ref m_SvrInfoColl );
			// Sorts the caller's array in place. Arrays are references, so the caller sees the new
			// order even without ref. FillDS_FromBestCombos_Collection depends on that order for
			// both result arrays and for its own loop.
			Array.Sort( iSvrComboArr, dbc );

			int[] iRetArr = new int[iComboCnt];

			int iBLCount = m_SvrInfoColl[iSvrComboArr[0]].m_IPInfoColl.BlacklistCount;
			int[]	iPrevIdxArr = m_SvrInfoColl[iSvrComboArr[0]].m_IPInfoColl.GetBLIndices();

			iRetArr[0] = iBLCount;

			int ii;
			for( ii=1; ii<iComboCnt; ii++ )
			{
				int[] iCurrentIdxArr = m_SvrInfoColl[iSvrComboArr[ii]].m_IPInfoColl.GetBLIndices();
				int[] iUnionArr = CMS.Utils.SetTheory.Union( iPrevIdxArr, iCurrentIdxArr );
				// The previous set is a subset of the union, so the symmetric difference is
				// exactly what this member adds. Example: earlier members list {1,2,3,4,5} and
				// this one lists {4,5,6,7}. The union is {1..7}, the new part is {6,7}, and the
				// count is 2. The counts therefore depend on member order.
				int[] iCurrDiffArr = CMS.Utils.SetTheory.SymmetricDiff(iUnionArr, iPrevIdxArr);
				iRetArr[ii] = ( iCurrDiffArr == null ? 0 : iCurrDiffArr.GetLength( 0 ) );
				// Carry the running union forward, so each later member is measured against every
				// member before it.
				iPrevIdxArr = iUnionArr;
			}
				
			return iRetArr;
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		DetUniqueServerContributions							|
		//	|	sCaller:														|
		//	|		---														|
		//	|	sLogic:															|
		//	|		Given a pointer to a combo, determine the likes of		|
		//	|		"DNSBL 1 Blacklisted 5 unique IPs though my servers,	|
		//	|		DNSBL 2 Blacklisted 2, DNSBL 3   Blacklisted 1..."		|
		//	|		The 'Unique' part is important as we want to indicate	|
		//	|		the contribution per DNSBL.								|
		//	|																|
		//	|		DNSBL		Total BL										|
		//	|		---------	--------										|
		//	|		DNSBL 1			5										|
		//	|		DNSBL 2			2										|
		//	|		DNSBL 3			1										|
		//	|		THese are the items returned as an array of ints		|
		//	|																|
		//	|		This determines the number of unique blacklisted		|
		//	|		by each DNSBL by Union'ing the rest of the DNSBLs then	|
		//	|		performing the difference, and comparing the count to	|
		//	|		zero, as only then are the DNSBLs alone.				|
		//	`-----------------------------------------------------------------'
		public int[] DetUniqueServerContributions(ref int[] iSvrComboArr)
		{
			int iComboCnt = iSvrComboArr.GetLength(0);
			int[] iRetArr  = new int[iComboCnt];

			for( int ii=0; ii<iComboCnt; ii++ )
			{
				int[] iFirstArr = m_SvrInfoColl[iSvrComboArr[ii]].m_IPInfoColl.GetBLIndices();
				int[] iSecondArr = null;

				for( int jj=0; jj<iComboCnt; jj++ )
				{
					if( jj != ii )
					{
						int[]	iArrToUnion = m_SvrInfoColl[iSvrComboArr[jj]].m_IPInfoColl.GetBLIndices();

						// Null or empty member lists are left out of the union.
						if( iArrToUnion != null && iArrToUnion.GetLength(0) > 0 )
						{
							iSecondArr = CMS.Utils.SetTheory.Union( iArrToUnion, iSecondArr );
						}
					}
				}

				// Counts the IPs that only this member lists. Example: A {1,2,3}, B {3,4} and C
				// {4,5} give A 2, B 0 and C 1.
				int[] iDiff = CMS.Utils.SetTheory.Diff( iFirstArr, iSecondArr );

				iRetArr[ii] = ( iDiff == null ? 0 : iDiff.GetLength( 0 ) );
			}

			return iRetArr;
		}

		public void FillDS_FromBestCombos_Collection()
		{
			DataTable	dtCombo			= this.m_dsBestCombos.Tables["tblServerCombo"];
			DataTable	dtComboMember	= this.m_dsBestCombos.Tables["tblComboMember"];
			// Zero when no server is checked.
			int			iTotalIPCnt		= CountTotalIPsFromSvrInfoCollection();

			int ii, iCnt = m_sBestCombosColl.Count;

			for( ii=0; ii<iCnt; ii++ )
			{
				String	sCombo		= m_sBestCombosColl[ii];
				// Each entry is expected as three '|' fields. Any other shape is skipped with no
				// message.
				String[]	sResults	= sCombo.Split('|');
				int			iElems		= sResults.GetLength(0);

				// should have 3 elements
				if( iElems == 3 )
				{
					//	.-------------------------------------------------------------------.
					//	|	[0] was static and is discarded (as can be inferred by the type	|
					//	|	and [1] is the integer array.									|
					//	`-------------------------------------------------------------------'
					String	sArrayCombo	= sResults[1];
					String	sBLCnt		= sResults[2];

					// Throws FormatException if the third field is not an integer. A count of zero
					// or less adds no rows.
					long	lBLCount = Convert.ToInt32( sBLCnt );

					if( lBLCount > 0 )
					{
						//	.-------------------------------------------------------------------.
						//	|	Calc the BL Coverage join table DataRow							|
						//	`-------------------------------------------------------------------'
						float	fBLCov	= (float)(lBLCount * 100L) / (float)iTotalIPCnt;

						DataRow drCoverage		= dtCombo.NewRow();
						// The name is the 1-based position in the input collection, not a running
						// count of added combos, so skipped entries leave gaps in the numbering.
						// Member rows use the same name to join to this row.
						drCoverage["ComboName"]	= (ii+1).ToString();
						drCoverage["BLCoverage"]	= lBLCount;
						drCoverage["BLCoveragePct"]	= fBLCov;
						dtCombo.Rows.Add( drCoverage );

						//	.-------------------------------------------------------------------.
						//	|	Populate the ComboMember Table with each DNSBL in the combo		|
						//	`-------------------------------------------------------------------'
						int[] iArrayContents;
						int[] iAdditions;
						int[] iUniqueAdditions;
						iArrayContents			= CMS.Utils.Combinatorics.ParseComboAsInts( sArrayCombo );
						// This must run before DetUniqueServerContributions and the loop below. It
						// reorders iArrayContents, and iAdd indexes both result arrays by position
						// in that reordered array.
						iAdditions				= DetServerContributions( ref iArrayContents );
						iUniqueAdditions = DetUniqueServerContributions( ref iArrayContents );
						// Position in iArrayContents, shared by both contribution arrays.
						int iAdd = 0;
						foreach( int iArrElem in iArrayContents )
						{
							ServerInfo	svi2			= m_SvrInfoColl[iArrElem];
							String		sSvrName		= svi2.m_sServer;

							DataRow drComboMember		= dtComboMember.NewRow();
							drComboMember["ComboName"]	= (ii+1).ToString();
							drComboMember["ServerName"]	= sSvrName;
							drComboMember["BLContributions"] = ( iAdditions == null ? 0 : iAdditions[iAdd] );
							drComboMember["BLUnique"] = ( iUniqueAdditions == null ? 0 : iUniqueAdditions[iAdd] );
							// The total this DNSBL listed on its own, whatever combo it is in.
							drComboMember["BLSoleTotal"]	= svi2.m_lFoundCount;

							dtComboMember.Rows.Add( drComboMember );
							iAdd++;
						}
					}
				}
			}
		}

		public void InitRpt_BestCombinations()
		{
			this.rptBestCombos = new rptBestCombinations();
			InitializeReportClass(this.rptBestCombos);

			int iTotalIPs = CountTotalIPsFromSvrInfoCollection();
			int iTotalDNSBLS = this.m_SvrInfoColl.CheckedCount;

			this.m_dsBestCombos = new BestCombinationsDS();
			FillDS_FromBestCombos_Collection();

			this.rptBestCombos.SetDataSource( this.m_dsBestCombos );
			this.rptBestCombos.SetParameterValue("@TotalIPs",  iTotalIPs.ToString()  );
			this.rptBestCombos.SetParameterValue("@TotalDNSBLs",  iTotalDNSBLS.ToString() );

			m_MainForm.HideStatusDlg();
			this.RptVwr.ReportSource = this.rptBestCombos;
			this.RptVwr.Zoom( 1 );
		}



		//.................................................................
		//.................................................................
		//
		//                      Overlap Matrix Report
		//
		//.................................................................
		//.................................................................

		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		PrepRpt_OverlapMatrix									|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void PrepRpt_OverlapMatrix(	ref ServerInfoCollection SvrInfoColl)
		{
			this.m_RptID				= ReportID.RPT_OVERLAPMATRIX;
			this.m_SvrInfoColl			= SvrInfoColl;

			InitRpt_OverlapMatrix();
		}

		public void FillDS_FromOverlap()
		{
			DataTable	dtServers		= this.m_dsOverlapMatrix.Tables["tblServer"];
			DataTable	dtOverlaps		= this.m_dsOverlapMatrix.Tables["tblServerOverlap"];

			int[]		iBLIdxArr		= this.m_SvrInfoColl.GetCheckedIndices();

			// With no checked servers, both tables stay empty.
			if( iBLIdxArr == null ) return;

			int			iArrCnt			= iBLIdxArr.GetLength(0);

			// For n checked servers this adds n server rows and n squared overlap rows: one
			// diagonal row each, plus both orders of every pair. Example: 3 servers give 3 + 6 = 9
			// overlap rows.
			for( int si=0; si<iArrCnt; si++ )
			{
				ServerInfo	svi				= this.m_SvrInfoColl[iBLIdxArr[si]];
				int[]		iCooked1Arr		= svi.m_IPInfoColl.GetBLIndices();
				int			iBLCount		= 0;
				// Aliases number the checked servers 1..n by their position in the checked list,
				// not by their index in the collection.
				String		sServerAlias	= String.Format( "BL {0}", (si+1))	;

				//	.-------------------------------------------------------------------.
				//	|	Need to add entry0 in server arrays (BL 1 -> n)					|
				//	`-------------------------------------------------------------------'
				DataRow		drServerRow					= dtServers.NewRow();
				drServerRow["Alias"]					= sServerAlias;
				drServerRow["Server"]					= svi.m_sServer;
				dtServers.Rows.Add( drServerRow );

				//	.-------------------------------------------------------------------.
				//	|	first index will be the blacklist server compared against		|
				//	|	the second by the second index iterator. Since the CMS::ServSel|
				//	|	server selection program only produces the below diagonal		|
				//	|	(lower left triangle) matrics, not much more than half the		|
				//	|	table needs to be completed: infact, only n(n-1)/2.  As only	|
				//	|	half is populated, some more work has to be done to populate	|
				//	|	the above diagonal (upper ride triangle), and that is			|
				//	|	accomplished by populating each S1|S2 and S2|S1 concurrently,		|
				//	|	which requires a second DataRow.  That can account for the		|
				//	|	second index starting at si and not si+1, and the local block	|
				//	|	where the second DataRow is created and filled.					|
				//	`-------------------------------------------------------------------'
				for( int sj=si; sj<iArrCnt; sj++ )
				{
					ServerInfo	svi2			= this.m_SvrInfoColl[iBLIdxArr[sj]];
					int[]		iCooked2Arr		= svi2.m_IPInfoColl.GetBLIndices();
					int[]		iOverlapArr;

					if( si == sj )
					{
						// -1 marks a server paired with itself.
						iBLCount = -1;
					}
					else
					{
						iOverlapArr = CMS.Utils.SetTheory.Intersection( iCooked1Arr, iCooked2Arr );
						// A null intersection counts as no overlap.
						iBLCount = (iOverlapArr == null ? 0 : iOverlapArr.GetLength(0));
					}

					String		sServer2Alias	= String.Format( "BL {0}", (sj+1))	;

					//	.-------------------------------------------------------------------.
					//	|	Populate Primary table containing S1|S2 and S2|S1				|
					//	`-------------------------------------------------------------------'
					DataRow		drOverlapRow				= dtOverlaps.NewRow();
					drOverlapRow["Server1"]					= sServerAlias;
					drOverlapRow["Server2"]					= sServer2Alias;
					drOverlapRow["Overlap"]					= iBLCount;
					dtOverlaps.Rows.Add( drOverlapRow );

					//	.-------------------------------------------------------------------.
					//	|	Populate Secondary table containing S1|S2 and S2|S1			|
					//	|	(not used for BL 1 -> 1, or BL n -> n	 						|
					//	`-------------------------------------------------------------------'
					if( si != sj )
					{
						drOverlapRow				= dtOverlaps.NewRow();
						drOverlapRow["Server1"]		= sServer2Alias;
						drOverlapRow["Server2"]		= sServerAlias;
						drOverlapRow["Overlap"]		= iBLCount;
						dtOverlaps.Rows.Add( drOverlapRow );
					}
				}
			}
		}

		public void InitRpt_OverlapMatrix()
		{
			this.rptOverlapMatrix = new rptOverlapMatrix();
			InitializeReportClass(this.rptOverlapMatrix);

			int iTotalIPs = CountTotalIPsFromSvrInfoCollection();
			int iTotalDNSBLS = this.m_SvrInfoColl.CheckedCount;

			this.m_dsOverlapMatrix = new OverlapMatrixDS();
			FillDS_FromOverlap();

			this.rptOverlapMatrix.SetDataSource( this.m_dsOverlapMatrix );
			this.rptOverlapMatrix.SetParameterValue("@TotalIPs",  iTotalIPs.ToString()  );
			this.rptOverlapMatrix.SetParameterValue("@TotalDNSBLs",  iTotalDNSBLS.ToString() );

			m_MainForm.HideStatusDlg();
			this.RptVwr.ReportSource = this.rptOverlapMatrix;
			this.RptVwr.Zoom( 1 );
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		SelectRpt												|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public ReportClass	SelectRpt( ReportID RptID )
		{
			// Returns null for RPT_NONE and for any report whose Init method has not run yet.
			ReportClass		RetVal	= null;

			switch( RptID )
			{
			case ReportID.RPT_NONE:									break;
			case ReportID.RPT_SERVERSTATS:			RetVal = rptServerStats;			break;
			case ReportID.RPT_MYMAILSERVERS:		RetVal = rptMyMailServers;			break;
			case ReportID.RPT_MYMAILSERVERSSUMMARY:	RetVal = rptMyMailServersSummary;	break;
			case ReportID.RPT_BESTCOMBINATIONS:		RetVal = rptBestCombos;				break;
			case ReportID.RPT_OVERLAPMATRIX:		RetVal = rptOverlapMatrix;			break;
			}

			return RetVal;
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		PrintReport												|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void	PrintReport()
		{
			// Fresh settings on each call, so the dialog opens on the default printer rather than
			// the last one chosen.
			this.m_PrintDlg.PrinterSettings = new System.Drawing.Printing.PrinterSettings();

			if( this.m_PrintDlg.ShowDialog(this) == DialogResult.OK )
			{
				ReportClass	RptSel	= SelectRpt( m_RptID );

				// rptServerStats is built in InitializeComponent, so this fallback is never null.
				// The other reports exist only after their Init method has run.
				if( RptSel == null ) RptSel = this.rptServerStats;

			    RptSel.PrintOptions.PrinterName = m_PrintDlg.PrinterSettings.PrinterName;
				// One copy, not collated. A start and end page of 0 prints every page.
				RptSel.PrintToPrinter( 1, false, 0, 0 ); 
			}

		}



		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		ExportTo_RTF											|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void	ExportTo_RTF(String sPath)
		{
			ReportClass	RptSel	= SelectRpt( m_RptID );

			// With no report prepared, nothing is written and no message is shown.
			if( RptSel == null ) return;

			try
			{
				ExportOptions		ExportOpt		= RptSel.ExportOptions;
				DiskFileDestinationOptions	DiskOpts;
				
				ExportOpt.ExportFormatType = ExportFormatType.RichText;
				ExportOpt.ExportDestinationType = ExportDestinationType.DiskFile;
				DiskOpts = new DiskFileDestinationOptions();
				DiskOpts.DiskFileName = sPath;
				ExportOpt.DestinationOptions = DiskOpts;
				// Only parameter-value errors are caught and shown. Any other export failure
				// propagates to the caller.
				RptSel.Export();
				RptSel.Close();
			}
			catch( ParameterFieldCurrentValueException e )
			{
				String sError = String.Format( "ERROR: {0}", e.Message );
				MessageBox.Show( sError );
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		ExportTo_XLS											|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void	ExportTo_XLS(String sPath)
		{
			ReportClass	RptSel	= SelectRpt( m_RptID );

			if( RptSel == null ) return;

			try
			{
				ExcelFormatOptions		xlFmt		= new ExcelFormatOptions();
				DiskFileDestinationOptions	DiskOpts	= new DiskFileDestinationOptions();

				xlFmt.ExcelUseConstantColumnWidth = true;
				
				RptSel.ExportOptions.ExportFormatType = ExportFormatType.Excel;

				RptSel.ExportOptions.FormatOptions = xlFmt;


				RptSel.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
				DiskOpts.DiskFileName = sPath;
				RptSel.ExportOptions.DestinationOptions = DiskOpts;

				RptSel.Export();
				RptSel.Close();
			}
			catch( ParameterFieldCurrentValueException e )
			{
				String sError = String.Format( "ERROR: {0}", e.Message );
				MessageBox.Show( sError );
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		ExportTo_PDF											|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void	ExportTo_PDF(String sPath)
		{
			ReportClass	RptSel	= SelectRpt( m_RptID );

			if( RptSel == null ) return;

			try
			{
				PdfRtfWordFormatOptions			PdfFmt		= new PdfRtfWordFormatOptions();
				DiskFileDestinationOptions	DiskOpts	= new DiskFileDestinationOptions();

				PdfFmt.UsePageRange = false;
				
				RptSel.ExportOptions.FormatOptions = PdfFmt;

				RptSel.ExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
				RptSel.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
				DiskOpts.DiskFileName = sPath;

				RptSel.ExportOptions.DestinationOptions = DiskOpts;

				RptSel.Export();
				RptSel.Close();
			}
			catch( ParameterFieldCurrentValueException e )
			{
				String sError = String.Format( "ERROR: {0}", e.Message );
				MessageBox.Show( sError );
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		CopyDirFiles											|
		//	|	sCaller:														|
		//	|		FixupCrystalBug (and recursively for sub-directories)	|
		//	|	sLogic:															|
		//	`-----------------------------------------------------------------'
		public void CopyDirFiles(String sSrcDir, String sDestDir)
		{
			DirectoryInfo	dirSrc		= new DirectoryInfo(sSrcDir);
			FileInfo[]		arrFiles	= dirSrc.GetFiles();

			if( !Directory.Exists( sDestDir ) )
			{
				// Also creates any missing parent folders.
				Directory.CreateDirectory( sDestDir );
			}

			// First copy files
			foreach(FileInfo fi in arrFiles)
			{
				String sDest = sDestDir + @"\" + fi.Name;
				// Overwrites an existing file of the same name.
				File.Copy(fi.FullName, sDest, true);
			}

			// Next call for any sub-directories
			DirectoryInfo[]	dirSubs		= dirSrc.GetDirectories();
			foreach(DirectoryInfo dir in dirSubs)
			{
				String sDest = sDestDir + @"\" + dir.Name;
				// Recurses to any depth, rebuilding the same tree under the destination.
				CopyDirFiles( dir.FullName, sDest );
			}
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		FixupCrystalBug											|
		//	|	sCaller:														|
		//	|		*ExportTo_HTML ONLY									|
		//	|	sLogic:															|
		//	|		Crystal has a bug (of soirts), it they export to HTML,	|
		//	|		they do NOT honor the directory in the file name (in the|
		//	|		DiskOptions / DiskFileName.  So they handle it differently
		//	|		(which is okay) in that they create a directory by the	|
		//	|		name (by taking the filename and stripping the '.htm' or|
		//	|		otherwise) and move all of its pieces into that dir		|
		//	|		(named same as the file sans EXT. In order to fix this, |
		//	|		move the files out foo whatever the user may have wanted|
		//	|		and then delete the not really user selected directory.	|
		//	`-----------------------------------------------------------------'
		private void FixupCrystalBug(String sPath, String sCrystalFilePath)
		{
			String	sDir = Path.GetDirectoryName( sPath );
			String sNewDir;
			String[] sFromCrystal = sCrystalFilePath.Split("\\".ToCharArray());
			// Last segment of the report's file path. The last four characters are then cut off,
			// so "Stats.rpt" makes the folder sought sDir\Stats. A name shorter than four
			// characters throws.
			String sTemp = sFromCrystal[sFromCrystal.Length-1];

			// CHOP THE File EXT
			sTemp = sTemp.Substring(0, sTemp.Length-4 );

			// CONCAT to result in the path to where Crsytal put the files...
			sNewDir = sDir + @"\" + sTemp;

			// Files already in sDir with the same names are overwritten.
			CopyDirFiles( sNewDir, sDir );

			// Deletes the folder and everything in it once its contents have been copied up.
			Directory.Delete( sNewDir, true );
		}



		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		ExportTo_HTML											|
		//	|	sCaller:														|
		//	|		External												|
		//	|	sLogic:															|
		//	|		Books indicate file path should be home for all artifcts|
		//	`-----------------------------------------------------------------'
		public void	ExportTo_HTML(	String sPath,
									bool bSeperatePages,
									bool bPageNavigator)
		{
			ReportClass	RptSel	= SelectRpt( m_RptID );

			if( RptSel == null ) return;

				HTMLFormatOptions		HTMLFormat	= new HTMLFormatOptions();
				DiskFileDestinationOptions	DiskOpts	= new DiskFileDestinationOptions();

				String sBase	= Path.GetDirectoryName( sPath );
				String sFile	= Path.GetFileName( sPath );

				HTMLFormat.HTMLBaseFolderName = sBase;
				HTMLFormat.HTMLFileName = sFile;

				HTMLFormat.HTMLEnableSeparatedPages = bSeperatePages;
				HTMLFormat.HTMLHasPageNavigator = bPageNavigator;
				HTMLFormat.UsePageRange = false;

				RptSel.ExportOptions.FormatOptions = HTMLFormat;

				DiskOpts.DiskFileName = sPath;
				RptSel.ExportOptions.DestinationOptions = DiskOpts;

				RptSel.ExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
				RptSel.ExportOptions.ExportFormatType = ExportFormatType.HTML40;

			// There is no try block here, so any export or file error propagates to the caller.
			RptSel.Export();
			// Must come after Export, since it moves the files that Export wrote.
			FixupCrystalBug( sPath, RptSel.FilePath );
			RptSel.Close();
		}


		//	.-----------------------------------------------------------------.
		//	|	sFunc:															|
		//	|		EZ> SetQueryStats										|
		//	|	sCaller:														|
		//	|		Any class												|
		//	|	sLogic:															|
		//	|		Used by those classes that know about query stats		|
		//	|		(class .MyMailServers / .Blacklisted), but can't		|
		//	|		reference this class to set the query stats.			|
		//	`-----------------------------------------------------------------'
		public void SetQueryStats( QueryStats QryStats )
		{
			// Only the server stats report reads this, on its next InitRpt_ServerStatus. The mail
			// server reports use m_MMSQryStats.
			this.m_QryStats		= QryStats;
		}
	}
}
