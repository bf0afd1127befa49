/*
 * Keeps per-server result statistics for a list of servers, and ranks the servers that are
 * checked. ParseTiming splits each timing string into a one-character result prefix and a number.
 * UpdateTiming folds these into counts, percentages, an average and a score. ServerInfoCollection
 * then ranks the checked servers three ways: by score, by found percentage and by average response
 * time. The collection also keeps a shared IP address list. That list is index-aligned with a
 * last-info string list and with every server's IPInfoCollection, so AddIP and ClearIPs must
 * change them together.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using CMS.Utils;

using System.Collections.Specialized;

namespace DNSBLTracker
{
	public class ServerInfo
	{
		public const char QRYPREFIX_MATCHFOUND    = '+';
		public const char QRYPREFIX_MATCHNOTFOUND = '-';
		public const char QRYPREFIX_FAILED        = '!';
		public const char QRYPREFIX_TIMEOUT       = '$';
		public const char QRYPREFIX_ERROR   			= '~';

		/// <summary>
		/// All five prefix characters. UpdateTiming passes them to TrimStart to strip any leading
		/// prefixes.
		/// </summary>
		public const string QRYPREFIX_LIST = "+-!$~"; 

		/// <summary>
		/// Only servers with this flag set are ranked or returned by GetCheckedIndices.
		/// </summary>
		public bool	  m_bChecked;
		public string	m_sServer;

		//Stats
		public long		m_lFoundCount;
		public long		m_lNotFoundCount;
		public long		m_lPctFound;
		/// <summary>
		/// Counts found plus not-found answers only. Timeouts go to m_lNoResponseCount instead.
		/// </summary>
		public long		m_lTotalResponseCount;
		public long		m_lTotalResponseTime;
		public long		m_lNoResponseCount;
		public long		m_lPctResponse;
		public long		m_lAvgResponseTime;
		/// <summary>
		/// Recomputed by ComputeScore at the end of every counted UpdateTiming call.
		/// </summary>
		public long		m_lScore;

		/// <summary>
		/// One-based ranks written by ComputeRankingsAux, where equal values share a rank.
		/// </summary>
		public int		m_iRankScore;
		public int		m_iRankBL;
		public int		m_iRankResponseTime;

		/// <summary>
		/// Indexed by the same IP position as the collection's m_IPAddrColl and m_LastInfoColl.
		/// </summary>
		public IPInfoCollection m_IPInfoColl;

		public ServerInfo(string sServer)
		{
			m_bChecked = true;
			m_sServer  = sServer;
			m_IPInfoColl = new IPInfoCollection();
			InitializeStats();
		}


		/// <summary>
		/// Lets the caller choose the checked state, which the other constructor sets to true.
		/// </summary>
		public ServerInfo(string sServer, bool bChecked)
		{
			m_bChecked = bChecked;
			m_sServer  = sServer;
			m_IPInfoColl = new IPInfoCollection();
			InitializeStats();
		}


		/// <summary>
		/// Zeroes counters, percentages, score and ranks; the IP entries in m_IPInfoColl are left
		/// alone.
		/// </summary>
		public void InitializeStats()
		{
			//Stats
			m_lFoundCount					= 0;
			m_lNotFoundCount			= 0;
			m_lPctFound						= 0;
			m_lTotalResponseTime	= 0;
			m_lNoResponseCount		= 0;
			m_lPctResponse				= 0;
			m_lAvgResponseTime		= 0;
			m_lScore							= 0;

			m_iRankScore					= 0;
			m_iRankBL							= 0;
			m_iRankResponseTime		= 0;
		}


		//IP;ResponseTime(Ie Max Response Size);ACK
		//IP;
		//0;
		//!;
		//If available, get time and character representation
		public static long ParseTiming(string sValue, ref char cPrefix, ref string sExtra)
		{
			long lVal = 0;
			sValue = sValue.Trim();
			// The first character is taken as the prefix and the rest is parsed. An empty or blank
			// value makes this indexing throw.
			cPrefix = sValue[0];
			sValue = sValue.Substring(1);

			// The number runs up to an optional '('. For example, " +120(x)" gives prefix '+' and
			// time 120.
			int iIndex = sValue.IndexOf('(');
			int iLen = iIndex < 0 ? sValue.Length : iIndex;
			string sTime = sValue.Substring(0, iLen);
			// Error entries and an empty number skip parsing and return 0.
			if ((sTime != "") && (cPrefix != QRYPREFIX_ERROR))
			{
				try
				{
					// Non-numeric or out-of-range text throws inside the try, and the catch turns
					// it into 0.
					lVal = Convert.ToInt32(sTime);
					// A time at or above the timeout limit replaces any prefix, even '+' or '-',
					// with the timeout prefix.
					if (lVal >= frmMain.BLM_CONSIDER_AS_TIMEOUT)
					{
						cPrefix = QRYPREFIX_TIMEOUT;
					}
				}
				catch
				{
					lVal = 0;
				}
			}

			return(lVal);
		}


		//step function for average response time effect on score
		public long AvgResponseStepFn(long lAvgResponseTime)
		{
			// Bounds are inclusive: 250 gives 100, 300 gives 80, 1500 gives 60 and anything above
			// 2000 gives 30.
			long lScoreModifier = 0;

			if (lAvgResponseTime <= 250)
			{
				lScoreModifier = 100;
			}
			else if (lAvgResponseTime <= 500)
			{
				lScoreModifier = 80;
			}
			else if (lAvgResponseTime <= 1000)
			{
				lScoreModifier = 70;
			}
			else if (lAvgResponseTime <= 2000)
			{
				lScoreModifier = 60;
			}
			else
			{
				lScoreModifier = 30;
			}

			return(lScoreModifier);
		}


		public long ComputeScore()
		{
			// The score is pctFound * (1 + modifier) + pctResponse, so the found percentage
			// dominates. For example, 50% found, average 300 and 90% response give 50 * 81 + 90 =
			// 4140. A server with nothing found scores only its response percentage.
			long lScore = 0;

			//Average response time effect on score
			long lScoreModifier = AvgResponseStepFn(m_lAvgResponseTime);

			//Favors found
			lScore = (m_lPctFound * (1 + lScoreModifier)) + m_lPctResponse;

			return(lScore);
		}


		public void UpdateTiming(string sTiming)
		{
			char cPrefix = ' ';
			string sExtra = "";
			long lResponseTime = ParseTiming(sTiming, ref cPrefix, ref sExtra);
			bool bFound = (cPrefix == QRYPREFIX_MATCHFOUND);
			bool bTimeout = (cPrefix == QRYPREFIX_TIMEOUT);
			bool bError = (cPrefix == QRYPREFIX_ERROR);

			sTiming = sTiming.TrimStart(QRYPREFIX_LIST.ToCharArray());

			// Error entries return before any counter changes, so they never affect percentages or
			// score.
			if (bError)
			{
				//Just set, don't count
				return;
			}

			// A zero time is bumped to 1, so every counted answer adds at least 1 to the total
			// time.
			if (lResponseTime == 0)
			{
				lResponseTime = 1;
			}

			//Bump stats
			//But don't count Timeot toward average response time
			if (!bTimeout)
			{
				// Timeout times are left out so they do not inflate the average.
				m_lTotalResponseTime += lResponseTime;
			}

			//Update count based on result
			if (bTimeout)
			{
				m_lNoResponseCount++;
			}
			else if (bFound)
			{
				m_lFoundCount++;
			}
			else
			{
				m_lNotFoundCount++;
			}

			//Update percentages and average
			m_lTotalResponseCount	= m_lFoundCount + m_lNotFoundCount;
			// Integer division truncates. For example, 3 found and 1 not found with total time 800
			// give 75% found and an average of 200. With one timeout added, the response
			// percentage is 4 * 100 / 5 = 80.
			m_lPctFound					    = (m_lTotalResponseCount > 0 ? (m_lFoundCount * 100) / m_lTotalResponseCount : 0);
			m_lAvgResponseTime		  = (m_lTotalResponseCount > 0 ? m_lTotalResponseTime / m_lTotalResponseCount : 0);

			long lAllResponsesCount	= m_lTotalResponseCount + m_lNoResponseCount;
			m_lPctResponse					= (lAllResponsesCount > 0 ? (m_lTotalResponseCount * 100) / lAllResponsesCount : 0);

			//Overall score
			m_lScore = ComputeScore();
		}


		//And per IP timing
		public void UpdateIPTiming(int iIPIndex, char cPrefix, long lTime, string sExtra)
		{
			// iIPIndex is the position of the IP in the collection's m_IPAddrColl.
			IPInfo oIPInfo = m_IPInfoColl[iIPIndex];
			oIPInfo.SetValues(cPrefix, lTime, sExtra);
		}

		public void ClearIPs()
		{
			m_IPInfoColl = new IPInfoCollection();
		}

		public void ResetIPTimes()
		{
			m_IPInfoColl.ResetIPTimes();
		}
	}


	/// <summary>
	/// A typed list of ServerInfo, plus the IP lists that every server's IPInfoCollection is
	/// aligned with.
	/// </summary>
	public class ServerInfoCollection : CollectionBase
	{
		/// <summary>
		/// Selectors for ComputeRankingsAux that choose which statistic is sorted and which rank
		/// field is written.
		/// </summary>
		public const int RANKINGS_SCORE			= 0;
		public const int RANKINGS_BL				= 1;
		public const int RANKINGS_RESPONSETIME	= 2;

		//Last check IP timing and encoder result strings (colated with IP)
		public StringCollection m_LastInfoColl;

		//IP addresses to use for checks (colated with timing and graph point collections)
		public StringCollection m_IPAddrColl;


		public ServerInfoCollection()
		{
			m_LastInfoColl = new StringCollection();
			m_IPAddrColl = new StringCollection();
		}


		#region Collection boilerplate
		public ServerInfo this[int index]
		{
			get {return((ServerInfo)List[index]);}
			set {List[index] = value;}
		}

		public int Add(ServerInfo value)
		{
			return(List.Add(value));
		}

		public int IndexOf(ServerInfo value)
		{
			return(List.IndexOf(value));
		}

		public void Insert(int index, ServerInfo value)
		{
			List.Insert(index, value);
		}	

		public void Remove(ServerInfo value)
		{
			List.Remove(value);
		}

		public bool Contains(ServerInfo value)
		{
			return(List.Contains(value));
		}
		#endregion

		#region OnXXXX
		protected override void OnInsert(int index, Object value)
		{
			// Compares exact types, so subclasses of ServerInfo are rejected. A null value throws
			// from GetType.
			if (value.GetType() != Type.GetType("DNSBLTracker.ServerInfo"))
			{
				throw new ArgumentException("value must be of type ServerInfo.", "value");
			}
		}

		protected override void OnRemove(int index, Object value)
		{
			if (value.GetType() != Type.GetType("DNSBLTracker.ServerInfo"))
			{
				throw new ArgumentException("value must be of type ServerInfo.", "value");
			}
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{	
			if (newValue.GetType() != Type.GetType("DNSBLTracker.ServerInfo"))
			{
				throw new ArgumentException("newValue must be of type ServerInfo.", "newValue");
			}
		}

		protected override void OnValidate(Object value)
		{
			if (value.GetType() != Type.GetType("DNSBLTracker.ServerInfo"))
			{
				throw new ArgumentException("value must be of type ServerInfo.");
			}
		}
		#endregion

		
		/// <summary>
		/// Walks the whole list on every read.
		/// </summary>
		public int CheckedCount
		{
			get
			{
				int iCount = List.Count;
				int iChecked = 0;

				foreach (ServerInfo oServerInfo in List)
				{
					if (oServerInfo.m_bChecked)
					{
						iChecked++;
					}
				}

				return(iChecked);
			}
		}


		/// <summary>
		/// Sorts list positions of checked servers, best first: descending for score and found
		/// percentage, ascending for average response time. It then writes ranks in that order.
		/// Returns true if the exchange sort swapped any pair, which happens only when the checked
		/// servers were not already in ranked order in the list.
		/// </summary>
		public bool ComputeRankingsAux(int iType)
		{
			bool bChanged = false;

			//Build checked indices to make code easier to read
			int iCheckedCount = CheckedCount;
			int iCount = List.Count;
			int iDataIndex = 0;
			// Sized from CheckedCount, so m_bChecked must not change while this runs.
			int[] iDataIndices = new int[iCheckedCount];

			for (int i = 0; i < iCount; i++)
			{
				ServerInfo oServerInfo = (ServerInfo) List[i];
				if (oServerInfo.m_bChecked)
				{
					iDataIndices[iDataIndex++] = i;
				}
			}

			//Sort using exchange sort
			//descending order
			for (int i = 0; i < iCheckedCount - 1; i++)
			{
				for (int j = (i + 1); j < iCheckedCount; j++)
				{
					bool bSwitch = false;
					int iI = iDataIndices[i];
					int iJ = iDataIndices[j];
					ServerInfo oInfoI = (ServerInfo) List[iI];  
					ServerInfo oInfoJ = (ServerInfo) List[iJ];  

					// An iType outside the three constants never swaps and writes no rank.
					switch(iType)
					{
						case RANKINGS_SCORE:
						{
							if (oInfoJ.m_lScore > oInfoI.m_lScore)
							{
								bSwitch = true;
							}

							break;
						}

						case RANKINGS_BL:
						{
							if (oInfoJ.m_lPctFound > oInfoI.m_lPctFound)
							{
								bSwitch = true;
							}

							break;
						}

						case RANKINGS_RESPONSETIME:
						{
							if (oInfoJ.m_lAvgResponseTime < oInfoI.m_lAvgResponseTime)
							{
								bSwitch = true;
							}

							break;
						}
					}

					if (bSwitch)
					{
						int lTmp = iDataIndices[i];
						iDataIndices[i] = iDataIndices[j];
						iDataIndices[j] = lTmp;

						bChanged = true;
					}
				}
			}

			//Then iterate through setting indices
			long lMarkerVal = -2;
			// lMarkerVal holds the previous server's value, and a server with an equal value
			// reuses iMarkerRank. For example, scores 90, 90 and 70 get ranks 1, 1 and 3.
			int iMarkerRank = 1;
			for (int i = 0; i < iCheckedCount; i++)
			{
				bool bSkip = false;
				int iRank;
				ServerInfo oInfo = (ServerInfo) List[iDataIndices[i]];
				switch(iType)
				{
					case RANKINGS_SCORE:
					{
						if (oInfo.m_lScore == lMarkerVal)
						{
							bSkip = true;
						}
						break;
					}

					case RANKINGS_BL:
					{
						if (oInfo.m_lPctFound == lMarkerVal)
						{
							bSkip = true;
						}
						break;
					}

					case RANKINGS_RESPONSETIME:
					{
						if (oInfo.m_lAvgResponseTime == lMarkerVal)
						{
							bSkip = true;
						}
						break;
					}
				}

				if (bSkip)
				{
					iRank = iMarkerRank;
				}
				else
				{
					iRank = i + 1;
					iMarkerRank = iRank;
				}

				switch(iType)
				{
					case RANKINGS_SCORE:
					{
						oInfo.m_iRankScore = iRank;
						break;
					}

					case RANKINGS_BL:
					{
						oInfo.m_iRankBL = iRank;
						break;
					}

					case RANKINGS_RESPONSETIME:
					{
						oInfo.m_iRankResponseTime = iRank;
						break;
					}
				}

				switch(iType)
				{
					case RANKINGS_SCORE:
					{
						lMarkerVal = oInfo.m_lScore;
						break;
					}

					case RANKINGS_BL:
					{
						lMarkerVal = oInfo.m_lPctFound;
						break;
					}

					case RANKINGS_RESPONSETIME:
					{
						lMarkerVal = oInfo.m_lAvgResponseTime;
						break;
					}
				}
			}

			return(bChanged);
		}


		/// <summary>
		/// Uses |= rather than ||, so all three rankings are always computed.
		/// </summary>
		public bool ComputeRankings()
		{
			bool bChanged = false;

			bChanged |= ComputeRankingsAux(RANKINGS_SCORE);
			bChanged |= ComputeRankingsAux(RANKINGS_BL);
			bChanged |= ComputeRankingsAux(RANKINGS_RESPONSETIME);

			return(bChanged);
		}


		/// <summary>
		/// Case-insensitive match that returns the first matching position, or -1 if none matches.
		/// </summary>
		public int Find(string sServer)
		{
			int iIndex = -1;
			int iCount = List.Count;

			for (int i = 0; ((i < iCount) && (iIndex < 0)); i++)
			{
				ServerInfo oServerInfo = (ServerInfo) List[i];
				if (String.Compare(sServer, oServerInfo.m_sServer, true) == 0)
				{
					iIndex = i;
				}
			}

			return(iIndex);
		}


		//Reset per-server & IP stats
		public void InitializeStats()
		{
			foreach (ServerInfo oServerInfo in List)
			{
				oServerInfo.InitializeStats();
			}
		}


		public void SetChecked(int iIndex, bool bChecked)
		{
			// An index past the end is ignored. A negative index throws from List.
			if (iIndex < List.Count)
			{
				ServerInfo oServerInfo = (ServerInfo) List[iIndex];
				oServerInfo.m_bChecked = bChecked;
			}
		}


		/// <summary>
		/// Appends to both string lists and adds a blank IPInfo to each existing server, keeping
		/// every IP index aligned.
		/// </summary>
		public void AddIP(string sIP)
		{
			int iCount = List.Count;
			m_IPAddrColl.Add(sIP);
			m_LastInfoColl.Add("");
			IPInfo oIPInfo;

			foreach (ServerInfo oServerInfo in List)
			{
				//Add blank entry to each server's collection
				//0 lTime, null sExtra
				oIPInfo = new IPInfo();
				oServerInfo.m_IPInfoColl.Add(oIPInfo);
			}
		}


		public bool IPExists(string sIP)
		{
			// Spaces are stripped from the lookup value before it is compared with the stored
			// addresses.
			bool bExists = m_IPAddrColl.Contains(sIP.Replace(" ", null));
			return(bExists);
		}


		public void ClearIPs()
		{
			// Replaces both string lists and each server's IP collection, so all of them restart
			// empty together.
			m_IPAddrColl = new StringCollection();
			m_LastInfoColl = new StringCollection();

			foreach (ServerInfo oServerInfo in List)
			{
				oServerInfo.ClearIPs();
			}
		}


		public void UpdateLastInfo(int iIPIndex, string sInfo)
		{
			//Remove CRLFs
			sInfo = sInfo.Replace("\r\n", "  ");

			m_LastInfoColl[iIPIndex] = sInfo;
		}


		public void ResetIPTimes()
		{
			//Just loop through list clearing aggregate
			int iCount = m_LastInfoColl.Count;
			// Blanks the entries but keeps their count, so IP indexes stay valid.
			for (int i = 0; i < iCount; i++)
			{
				m_LastInfoColl[i] = "";
			}

			//And ServerInfo/IPInfo list
			foreach (ServerInfo oServerInfo in List)
			{
				oServerInfo.ResetIPTimes();
			}
		}


		//@return Indices of checked servers only
		public int[] GetCheckedIndices()
		{
			// Joins the checked positions into a comma-separated string, then splits and parses it
			// back. For example, servers 0 and 2 checked give "0,2," then "0,2" then {0, 2}.
			int iCount = List.Count;
			int iVals = 0;
			string sIndices = "";
			for (int i = 0; i < iCount; i++)
			{
				ServerInfo oServerInfo = (ServerInfo) List[i];

				if (oServerInfo.m_bChecked)
				{
					sIndices += i.ToString();
					sIndices += ",";
					iVals++;
				}
			}

      //Remove stray "," from right
			sIndices = sIndices.TrimEnd(",".ToCharArray());

			//Then expand into a vector of int's
			string[] tabVals = (sIndices.Length > 0 ? sIndices.Split(",".ToCharArray()) : new string[0]);
			int iValsCount = tabVals.GetLength(0);
			int[] tabIndices = null;

			if (iValsCount > 0)
			{
				tabIndices = new int[iValsCount];

				for (int i = 0; i < iValsCount; i++)
				{
					tabIndices[i] = Convert.ToInt32(tabVals[i]);
				}
			}

			// Returns null, not an empty array, when no server is checked.
			return(tabIndices);
		}		
	}
}
