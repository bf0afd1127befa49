/*
 * Turns the per-server query tallies in a ServerInfoCollection into readable alert messages. Only
 * servers with m_bChecked set are counted. Each count property works out its value the first time
 * it is read and then reuses it until Initialize resets it. Analyze runs the four Issue_ checks,
 * and each check that finds a problem appends a message to m_sIssueColl. HasIssues and IssuesText
 * then report on that collection.
 */
using System;
using System.Collections.Specialized;

namespace DNSBLTracker
{
	/// <summary>
	/// Analyzes the query results to determine if there are problems
	/// being reported.
	/// </summary>
	public class AnalyzeQueries
	{
		/// <summary>
		/// Read only by this class; per-server counts and checked flags come from here.
		/// </summary>
		private ServerInfoCollection m_SvrInfoColl;

		/// <summary>
		/// Alert texts collected by the Issue_ methods, in the order they ran; cleared only by
		/// Initialize.
		/// </summary>
		private StringCollection m_sIssueColl;

		/// <summary>
		/// A value of -1 in any of these counts means it has not been calculated yet, which makes
		/// the matching property calculate it the first time it is read.
		/// </summary>
		private int	m_iNoRespCount;
		private int	m_iHasRespCount;
		private StringCollection m_sNoRespColl;

		private int m_iAllBLCount;
		private StringCollection m_sAllBLColl;

		private int m_iAllUnlistedCount;
		private StringCollection m_sAllUnlistedColl;

		#region "Constructor(s)"

		public AnalyzeQueries(ServerInfoCollection SvrInfoColl)
		{
			m_SvrInfoColl = SvrInfoColl;
			Initialize();
		}

		public void Initialize()
		{
			m_sIssueColl = new StringCollection();

			// Resetting to -1 makes the next property read recalculate from the collection instead
			// of returning the old value.
			m_iNoRespCount = -1;
			m_iHasRespCount = -1;
			m_sNoRespColl = new StringCollection();

			m_iAllBLCount = -1;
			m_sAllBLColl = new StringCollection();

			m_iAllUnlistedCount = -1;
			m_sAllUnlistedColl = new StringCollection();
		}

		#endregion

		#region "Statistics Calculations"

		//--------------------------

		public void Det_NoRespHasRespCounts()
		{
			// This one pass fills both counts, so reading either NoResponseCount or
			// HasResponseCount makes the other one valid too.
			m_iNoRespCount = 0;
			m_iHasRespCount = 0;
			m_sNoRespColl.Clear();

			int iCnt = m_SvrInfoColl.Count;
			for ( int x = 0; x < iCnt; x++ ) 
			{
				ServerInfo svrInfo = m_SvrInfoColl[x];
				if ( svrInfo.m_bChecked ) 
				{
					// A server counts as unresponsive only if it timed out at least once and never
					// answered. A server that answered some queries and timed out on others counts
					// as responding.
					if ( svrInfo.m_lNoResponseCount > 0 && svrInfo.m_lTotalResponseCount == 0 ) 
					{
						m_sNoRespColl.Add(svrInfo.m_sServer);
						m_iNoRespCount++;
						// No Response from (hostname)
					}
					else 
					{
						m_iHasRespCount++;
						// Received Results from (hostname)
					}
				}
			}
		}

		//--------------------------

		public void Det_AllBLCount() 
		{
			m_iAllBLCount = 0;
			m_sAllBLColl.Clear();

			int iCnt = m_SvrInfoColl.Count;
			for ( int x = 0; x < iCnt; x++ ) 
			{
				ServerInfo svrInfo = m_SvrInfoColl[x];
				if ( svrInfo.m_bChecked ) 
				{
					// A server counts as flagging every IP when its found count equals every query
					// sent to it, answered or not. For example, 8 answers plus 2 timeouts needs 10
					// found. A checked server with all counts at zero also matches, because 0
					// equals 0.
					long lNeeded = svrInfo.m_lTotalResponseCount + svrInfo.m_lNoResponseCount;
					if ( svrInfo.m_lFoundCount == lNeeded ) 
					{
						m_iAllBLCount++;
						m_sAllBLColl.Add(svrInfo.m_sServer);
					}
				}
			}
		}

		//--------------------------

		public void Det_AllUnlistedCount() 
		{
			m_iAllUnlistedCount = 0;
			m_sAllUnlistedColl.Clear();

			int iCnt = m_SvrInfoColl.Count;
			for ( int x = 0; x < iCnt; x++ ) 
			{
				ServerInfo svrInfo = m_SvrInfoColl[x];
				if ( svrInfo.m_bChecked ) 
				{
					// Timeouts are not part of this comparison, so a server that never answered at
					// all has 0 not-found and 0 responses and is still counted here.
					if ( svrInfo.m_lNotFoundCount == svrInfo.m_lTotalResponseCount ) 
					{
						m_iAllUnlistedCount++;
						m_sAllUnlistedColl.Add(svrInfo.m_sServer);
					}
				}
			}
		}

		#endregion

		#region "Find Stats Properties"

		public int NoResponseCount 
		{
			get 
			{
				if ( m_iNoRespCount == -1 ) 
				{
					Det_NoRespHasRespCounts();
				}

				return( m_iNoRespCount );
			}
		}

		public int HasResponseCount 
		{
			get 
			{
				if ( m_iHasRespCount == -1 ) 
				{
					Det_NoRespHasRespCounts();
				}

				return( m_iHasRespCount );
			}
		}

		public int AllBLCount 
		{
			get 
			{
				if( m_iAllBLCount == -1 ) 
				{
					Det_AllBLCount();
				}

				return( m_iAllBLCount );
			}
		}

		public int AllUnlistedCount 
		{
			get 
			{
				if( m_iAllUnlistedCount == -1 ) 
				{
					Det_AllUnlistedCount();
				}

				return( m_iAllUnlistedCount );
			}
		}

		/// <summary>
		/// Puts each item on its own CRLF-ended line, indented by iTabSize spaces. If the separator
		/// is not empty, it goes on its own line before every item. For example, {"a","b"} with tab
		/// size 4 and "" gives "    a\r\n    b\r\n".
		/// </summary>
		public string GetTabbedItems(StringCollection sColl, int iTabSize, string sLineSeparator) 
		{
			string sRet = "";

			string sTab = new string(' ', iTabSize);

			foreach (string sLine in sColl) 
			{
				if ( sLineSeparator != "" ) 
				{
					sRet += sLineSeparator;
					sRet += "\r\n";
				}
				sRet += sTab;
				sRet += sLine;
				sRet += "\r\n";
			}

			return( sRet );
		}

		public string GetAlertItems() 
		{
			// The header is always present, so an empty issue collection still returns this one
			// line. HasIssues is the check for whether any alerts exist.
			string sRet = "There are some things to note about the query results:";

			int i = 0;
			foreach (string sLine in m_sIssueColl) 
			{
				// Alerts are numbered from 1 because the counter is incremented before formatting.
				sRet += string.Format ("\r\n\r\n------------------------- ALERT #{0} -------------------------\r\n\r\n", ++i);
				sRet += sLine;
				sRet += "\r\n";
			}

			return( sRet );
		}

		public string IssuesText 
		{
			get 
			{
				string sRet = GetAlertItems();
				return( sRet );
			}
		}

		public bool HasIssues 
		{
			get 
			{
				bool bRet = false;

				if ( m_sIssueColl.Count > 0 ) 
				{
					bRet = true;
				}

				return( bRet );
			}
		}

		#endregion

		#region "Diagnostic Checking"

		public bool Issue_DNSBL_ShutDown() 
		{
			bool bRet = false;
			int noResp = this.NoResponseCount;
			int hasResp = this.HasResponseCount;

			// Applies only when some servers answered. That rules out a local network failure and
			// separates this alert from Issue_InternetConnection_Down, which needs hasResp to be
			// 0.
			if ( noResp > 0  && hasResp > 0 ) 
			{
				
				string sNoRspSvr = GetTabbedItems(m_sNoRespColl, 4, "");
			
				// Server(s) No Answer
				string sMsg = string.Format("The following DNSBL server(s) appear to be completely unresponsive:\r\n\r\n" +
					"{0}\r\n" +
					"It may mean that it is temporarily off-line or permanently unusable.\r\nYou may not want to use DNSBL server with your email filtering solution.\r\n" +
					"(For more information, visit: http://www.vendor.example/BLMShared/AlertUnresponsiveDNSBL.htm)"
					, sNoRspSvr);

				m_sIssueColl.Add(sMsg);

				bRet = true;
			}

			return( bRet );
		}

		//---------------------------

		public bool Issue_InternetConnection_Down() 
		{
			bool bRet = false;

			int noResp = this.NoResponseCount;
			int hasResp = this.HasResponseCount;

			// Every checked server that was counted failed to answer, so the problem is treated as
			// local connectivity. No checked servers at all gives noResp 0, which raises nothing.
			if ( noResp > 0  && hasResp == 0 ) 
			{
				
				// Check Local Internet connectivity
				string sMsg = "All DNSBL servers appear to be unresponsive.  This implies there is a network problem from this machine to connect to the Internet.  Please retry the test at a later time when the Internet connectivity has been restored.\r\n(For more information, visit: http://www.vendor.example/BLMShared/AlertInternetDisconnect.htm)";

				m_sIssueColl.Add(sMsg);

				bRet = true;
			}

			return( bRet );

		}

		//---------------------------

		public bool Issue_DNSBL_FlagsAllIPs() 
		{

			bool bRet = false;
			int iCnt = this.AllBLCount;

			// When every checked server flags every IP, no alert is raised, since the IPs
			// themselves may all be listed.
			if ( iCnt > 0 && iCnt < m_SvrInfoColl.CheckedCount ) 
			{

				// Server(s) Flags All IPs As Blacklisted
				string sAllBLSvr = GetTabbedItems(m_sAllBLColl, 4, "");

				string sMsg = string.Format("The following DNSBL server(s) seem to blacklist all IP addresses just queried:\r\n\r\n" +
					"{0}\r\n" +
					"Depending on the source and quantity of the IP addresses, this could mean the DNSBL server is not reliable to be used.  There have been occassions when DNSBL operators blacklisted the entire Internet for various reasons." +
					"\r\n(For more information, visit: http://www.vendor.example/BLMShared/AlertBlacklistAll.htm)"
					, sAllBLSvr);

				m_sIssueColl.Add(sMsg);

				bRet = true;
			}

			return( bRet );

		}

		//---------------------------

		public bool Issue_100Pct_Unlisted() 
		{
			bool bRet = false;
			int iCnt = this.AllUnlistedCount;

			// Any single server with no listings raises this alert, even when other servers listed
			// the IPs.
			if ( iCnt > 0 ) 
			{

				// Server(s) have all IPs as not listed
				string sAllUnlistedSvr = GetTabbedItems(m_sAllUnlistedColl, 4, "");

				string sMsg = string.Format("The following DNSBL server(s) had no blacklisted IPs:" +
					"\r\n\r\n{0}\r\n" +
					"This may be because they were not specified correctly." +
					"\r\n(For more information, visit: http://www.vendor.example/BLMShared/AlertNoneBlacklist.htm)"
					, sAllUnlistedSvr);

				m_sIssueColl.Add(sMsg);

				bRet = true;
			}

			return( bRet );

		}

		#endregion

		#region "Analyze"

		/// <summary>
		/// Calling this again without Initialize appends the same alerts a second time, because
		/// m_sIssueColl is never cleared here. The return value is the total number of alerts
		/// gathered so far.
		/// </summary>
		public int Analyze() 
		{
			int iRet = 0;

			Issue_DNSBL_ShutDown();
			Issue_InternetConnection_Down();
			Issue_DNSBL_FlagsAllIPs();
			Issue_100Pct_Unlisted();

			iRet = m_sIssueColl.Count;
			return( iRet );
		}

		#endregion

	}


}
