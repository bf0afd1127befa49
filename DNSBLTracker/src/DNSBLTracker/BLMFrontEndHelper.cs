using DNSBLTracker;

namespace DNSBLTracker
{
	/// <summary>
	/// The values start at 1, so a default (zero) BLMMode matches neither named mode.
	/// </summary>
	public enum BLMMode
	{
		MODE_FREE	= 1,
		MODE_COMMERCIAL = 2,
	}

	/// <summary>
	/// Each value is a distinct sequential number and not a bit flag, so features can't be combined
	/// with bitwise OR.
	/// </summary>
	public enum BLMFeature
	{
		/// <summary>
		/// If this features is turned on, the user will be able to see the BCReports
		/// feature tab in the user interface
		/// </summary>
		FS_ALLOW_BCREPORT			= 1,
		
		/// <summary>
		/// If this features is turned on, the user will be able to see the OrgsMessageDensity
		/// Report feature tab in the user interface
		/// </summary>
		FS_ALLOW_OMREPORT			= 2,
		
		/// <summary>
		/// If this features is turned on, the user will be able to see the MMSSummaryReport
		/// Report feature tab in the user interface
		/// </summary>
		FS_ALLOW_MMSSUMMARYREPORT	= 3,

		/// <summary>
		/// If turned on, User will be able to manage MassMail server extended log files using BLM
		/// </summary>
		FS_ALLOW_EXLOGEXTRACTION		= 4,

		/// <summary>
		/// Can view MIP port scan and blacklist suspended reports
		/// </summary>
		FS_AE_MIPREPORTS			= 5,
		
		/// <summary>
		/// Can view blacklist suspended report for MMS
		/// </summary>
		FS_AE_MMSBLACKLISTED		= 6,
		
		/// <summary>
		/// Maximum numbers of connection IPs that can be specified for MIP
		/// </summary>
		FS_MAXMIP_IPS				= 7,

		/// <summary>
		/// Maximum numbers of DNSBL servers that can be specified for MIP
		/// </summary>
		FS_MAXMIP_DNSBLS			= 8,

		/// <summary>
		/// Maximum numbers of mail servers (which include specifying port and ip) that can be specified for MMS
		/// </summary>
		FS_MAXMMS_MAILSERVERS		= 9,

		/// <summary>
		/// Maximum numbers of DNSBL servers that can be specified for MMS
		/// </summary>
		FS_MAXMMS_DNSBLS			= 10,

		/// <summary>
		/// Minimum periodicity (in minutes) that one can specify so that a server can be checked against DNSBLs in that period
		/// </summary>
		FS_MIN_RQRYPERIOD			= 11,

		/// <summary>
		/// Maximum periodicity (in minutes) that one can specify so that a server can be checked against DNSBLs in that period
		/// </summary>
		FS_MAX_RQRYPERIOD			= 12,

		/// <summary>
		/// If enabled ads will be displayed in the client UI
		/// </summary>
		FS_SHOW_ADS				= 13,

		/// <summary>
		/// WebSite URL to get comments
		/// </summary>
		FS_COMMENTS_URL			= 14,
		
		/// <summary>
		/// WebSite URL to manage license
		/// </summary>
		FS_LICENSE_URL				= 15,
		
		/// <summary>
		/// WebSite URL to get updates
		/// </summary>
		FS_UPDATES_URLTPL			= 16,
		
		/// <summary>
		/// WebSite URL to get Sponsors info
		/// </summary>
		FS_SPONSORS_URL			= 17,
		
		/// <summary>
		/// WebSite URL to upgrade
		/// </summary>
		FS_UPGRADE_URL				= 18,
		
		/// <summary>
		/// WebSite URL to get help
		/// </summary>
		FS_HOWTO_URL				= 19,
		
		/// <summary>
		/// WebSite URL to visit
		/// </summary>
		FS_HOME_URL				= 20,
		
		/// <summary>
		/// WebSite URL to consult for version info
		/// </summary>
		FS_VERSIONINFO_URL			= 21,

		/// <summary>
		/// WebSite URL for support
		/// </summary>
		FS_SUPPORT_URL				= 22,
		
		/// <summary>
		/// Default ad file
		/// </summary>
		FS_DEFAULT_ADFILE			= 23,
		
		/// <summary>
		/// Feature to exclude duplicate ips from a ip reverse lookup history report
		/// </summary>
		FS_EXCLUDE_DUPLICATEIPS	= 24,
		
		/// <summary>
		/// Splash screen initial wait time
		/// </summary>
		FS_SPLASH_INITSLEEP		= 25,

		/// <summary>
		/// Splash screen wait time to display "Read FES Options..."
		/// </summary>
		FS_SPLASH_LAYOUTSLEEP		= 26,

		/// <summary>
		/// Splash screen wait time to display "Reading FES Options..."
		/// </summary>
		FS_SPLASH_READXMLSLEEP		= 27,
		
		/// <summary>
		/// Splash screen wait time to display "Closing app..."
		/// </summary>
		FS_SPLASH_CLOSINGSLEEP		= 28,

		/// <summary>
		/// Splash screen wait time to display "Setting up lists..."
		/// </summary>
		FS_SPLASH_LISTSETUPSLEEP	= 29,
		
		/// <summary>
		/// Splash screen wait time to dispaly "See our web site at..."
		/// </summary>
		FS_SPLASH_SEEWEBSITESLEEP	= 30,
		
		/// <summary>
		/// Splash screen wait time to display "Closing.."
		/// </summary>
		FS_SPLASH_CLOSESLEEP		= 31,
	}

	/// <summary>
	/// Success is zero and every failure is negative, so callers can test for a result below zero.
	/// </summary>
	public enum BLMStatus
	{
		BLMSTAT_SUCCESS						= 0,
		BLMSTAT_ERROR						= -1,
		BLMSTAT_NO_EMAIL					= -2,
		BLMSTAT_IPFILE_NOTSPECIFIED			= -3,
	}

	/// <summary>
	/// The values 1, 2 and 4 are powers of two, so they can be combined with bitwise OR.
	/// TMRACT_NONE is zero and adds nothing to such a combination.
	/// </summary>
	public enum TimerActions
	{
		TMRACT_NONE			= 0,
		TMRACT_FLASHWINDOW	= 1,
		TMRACT_CHKMMS_START = 2,
		/// <summary>
		/// 4 follows 2, which skips 3, because 3 would equal the OR of FLASHWINDOW and
		/// CHKMMS_START.
		/// </summary>
		TMRACT_AD_REFRESH = 4,
	}
}
