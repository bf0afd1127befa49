/*
 * Holds the settings and report criteria the tracker passes around: database connection details,
 * and a criteria record whose date range can be set from a shortcut name. ParseShortCutRange turns
 * a shortcut such as LAST7DAYS into start and end dates through CMS.Utils.DTHelper and stores them
 * as invariant-culture strings, so later code reads the strings rather than DateTime values.
 * IsValidShortCutRange checks the stored shortcut against the same eight names the parser accepts.
 */
using System;
using System.Globalization;
using System.Net.Sockets;

namespace DNSBLTracker
{
	public class ConnectionSettings
	{
		/// <summary>
		/// m_iAuthType holds one of these two values; the default is Windows authentication.
		/// </summary>
		public const int	AUTHTYP_WINDOWS		= 0;
		public const int	AUTHTYP_SQLSERVER	= 1;

		public string		m_sServerName = "(local)";
		public string		m_sWorkstationID = "";
		public int			m_iAuthType = AUTHTYP_WINDOWS;
		public string		m_sUsername = "";
		public string		m_sPassword = "";
		public string		m_sConnectionString = "";
	}
	public class CriteriaData
	{
		public string		m_sStartDateTime;
		public string		m_sEndDateTime;
		public string		m_sDateRangeShortcut;
		public string		m_sLocalDomain;

		public int			m_iDirection;
		public string		m_sSortBy;
		public int			m_iSortDir;

		public string		m_sFrom;
		public string		m_sRecipient;
		public string		m_sSubject;

		public string		m_sRuleDesc;
		public string		m_sEvents;
		public string		m_sEvts;
		
		public int			m_iTopCount;

		/// <summary>
		/// Numeric codes for the same eight ranges; the methods below match shortcut strings and do
		/// not use these.
		/// </summary>
		public const int	TODAY		= 0;
		public const int	THISWEEK	= 1;
		public const int	THISMONTH	= 2;
		public const int	YESTERDAY	= 3;
		public const int	LASTWEEK	= 4;
		public const int	LASTMONTH	= 5;
		public const int	LAST7DAYS	= 6;
		public const int	LAST30DAYS	= 7;

		public CriteriaData()
		{
			m_sStartDateTime = "";
			m_sEndDateTime = "";
			m_sDateRangeShortcut = "";
			
			m_iDirection = 0;
			m_sLocalDomain = "";

			m_sSortBy = "";
			m_iSortDir = 0;

			m_sFrom = "";
			m_sRecipient = "";
			m_sSubject = "";

			m_sEvents = "";
			m_sEvts = "";

			m_iTopCount = 100;

			m_sRuleDesc = "";
		}

		/// <summary>
		/// Copies every field of Src into this instance, so the two can afterwards be changed
		/// independently; Src must not be null.
		/// </summary>
		public void Set( CriteriaData Src )
		{
			m_sStartDateTime = Src.m_sStartDateTime;
			m_sEndDateTime = Src.m_sEndDateTime ;
			m_sDateRangeShortcut = Src.m_sDateRangeShortcut;

			m_sLocalDomain = Src.m_sLocalDomain ;
			m_iDirection = Src.m_iDirection;

			m_sSortBy = Src.m_sSortBy;
			m_iSortDir = Src.m_iSortDir;

			m_sFrom = Src.m_sFrom;
			m_sRecipient = Src.m_sRecipient;
			m_sSubject = Src.m_sSubject;

			m_sEvents = Src.m_sEvents;
			m_sEvts = Src.m_sEvts;

			m_iTopCount = Src.m_iTopCount;

			m_sRuleDesc = Src.m_sRuleDesc;
		}
		public bool IsValidShortCutRange()
		{
			switch ( m_sDateRangeShortcut )
			{
			case "THISWEEK":
			case "THISMONTH":
			case "YESTERDAY":
			case "LASTWEEK":
			case "LASTMONTH":
			case "LAST7DAYS":
			case "LAST30DAYS":
			case "TODAY":
				return( true );
			}

			return( false );
		}

		/// <summary>
		/// The shortcut is stored even when unknown; the default branch then replaces it with TODAY
		/// and returns false, so callers still get a usable one-day range. Matching is
		/// case-sensitive, so "today" falls into the default.
		/// </summary>
		public bool ParseShortCutRange( string sShortCutRange, ref DateTime dtStart, ref DateTime dtEnd )
		{
			bool			bRetVal = true;
			CMS.Utils.DTHelper	dtHelper = new CMS.Utils.DTHelper();

			m_sDateRangeShortcut = sShortCutRange;

			switch ( sShortCutRange )
			{
			case "THISWEEK":	
				dtHelper.SetDates_ThisWeek( ref dtStart, ref dtEnd );	
				break;
			case "THISMONTH":
				dtHelper.SetDates_ThisMonth( ref dtStart, ref dtEnd );	
				break;
			case "YESTERDAY":	
				dtHelper.SetDates_Yesterday( ref dtStart, ref dtEnd );	
				break;
			case "LASTWEEK":	
				dtHelper.SetDates_LastWeek( ref dtStart, ref dtEnd );	
				break;
			case "LASTMONTH":	
				dtHelper.SetDates_LastMonth( ref dtStart, ref dtEnd );	
				break;
			case "LAST7DAYS":	
				dtHelper.SetDates_LastNDays( ref dtStart, ref dtEnd, 7 );	
				break;
			case "LAST30DAYS":	
				dtHelper.SetDates_LastNDays( ref dtStart, ref dtEnd, 30 );	
				break;
			case "TODAY":
				dtHelper.SetDates_Today( ref dtStart, ref dtEnd );	
				break;
			default:
				bRetVal = false;
				dtHelper.SetDates_Today( ref dtStart, ref dtEnd );	
				m_sDateRangeShortcut = "TODAY";
				break;
			}

			// Start is pinned to midnight and end to the last second of its day, giving
			// "MM/dd/yyyy 00:00:00" and "MM/dd/yyyy 23:59:59"; the invariant culture keeps '/' and
			// ':' as written whatever the machine's locale.
			m_sStartDateTime = dtStart.ToString( "MM/dd/yyyy 00:00:00", CultureInfo.InvariantCulture );
			m_sEndDateTime = dtEnd.ToString( "MM/dd/yyyy 23:59:59", CultureInfo.InvariantCulture );

			return( bRetVal );
		}
	}
}
