using CrystalDecisions.CrystalReports.Engine;

namespace DNSBLTracker
{
	/// <summary>
	/// The program's reports; ReportDlg gives each its data set and parameters.
	/// </summary>
	public class rptServerStats : ReportClass {}

	public class rptMyMailServers : ReportClass {}

	public class rptMyMailServersSummary : ReportClass {}

	public class rptBestCombinations : ReportClass {}

	public class rptOverlapMatrix : ReportClass {}
}
