/*
 * Each constructor builds a data set of empty tables with fixed names and typed columns, and code
 * filling them must use exactly these names, since setting a DataRow column by a name the table
 * lacks throws. No keys or relations are declared, so the tables accept duplicate and unmatched
 * rows.
 */
using System;
using System.Data;

namespace DNSBLTracker
{
	/// <summary>
	/// The data sets the reports are filled from, with the tables and columns ReportDlg fills.
	/// </summary>
	public class DatedTextDS : DataSet
	{
		public DatedTextDS()
		{
			DataSetName = "DatedTextDS";
			DataTable dt = Tables.Add( "tblDatedText" );
			// Date is a string column, so it keeps whatever text it is given, and a sort on it
			// orders the text, not the dates.
			dt.Columns.Add( "Date", typeof(string) );
			dt.Columns.Add( "Text", typeof(string) );
		}
	}

	public class MyMailServersSummaryDS : DataSet
	{
		public MyMailServersSummaryDS()
		{
			DataSetName = "MyMailServersSummaryDS";
			DataTable dt = Tables.Add( "tblMailServer" );
			dt.Columns.Add( "Name", typeof(string) );
			dt.Columns.Add( "IP", typeof(string) );
			dt.Columns.Add( "Description", typeof(string) );
			dt.Columns.Add( "Blacklisted", typeof(bool) );

			dt = Tables.Add( "tblBLLog" );
			dt.Columns.Add( "Date", typeof(string) );
			dt.Columns.Add( "Text", typeof(string) );
			// Log rows carry the IP of their server, but no relation to tblMailServer is declared,
			// so matching rows by IP is left to the reader.
			dt.Columns.Add( "IP", typeof(string) );
		}
	}

	public class BestCombinationsDS : DataSet
	{
		public BestCombinationsDS()
		{
			DataSetName = "BestCombinationsDS";
			DataTable dt = Tables.Add( "tblServerCombo" );
			dt.Columns.Add( "ComboName", typeof(string) );
			dt.Columns.Add( "BLCoverage", typeof(long) );
			// BLCoverage is a whole count and BLCoveragePct a float beside it; nothing here ties
			// the two together or limits their range.
			dt.Columns.Add( "BLCoveragePct", typeof(float) );

			dt = Tables.Add( "tblComboMember" );
			// ComboName ties each member row to a tblServerCombo row by equal text only, so a
			// member whose name matches no combination is still accepted.
			dt.Columns.Add( "ComboName", typeof(string) );
			dt.Columns.Add( "ServerName", typeof(string) );
			dt.Columns.Add( "BLContributions", typeof(int) );
			dt.Columns.Add( "BLUnique", typeof(int) );
			dt.Columns.Add( "BLSoleTotal", typeof(long) );
		}
	}

	public class OverlapMatrixDS : DataSet
	{
		public OverlapMatrixDS()
		{
			DataSetName = "OverlapMatrixDS";
			DataTable dt = Tables.Add( "tblServer" );
			dt.Columns.Add( "Alias", typeof(string) );
			dt.Columns.Add( "Server", typeof(string) );

			dt = Tables.Add( "tblServerOverlap" );
			// One row per pair of servers with their Overlap count; with no key, both (A, B) and
			// (B, A) can be stored.
			dt.Columns.Add( "Server1", typeof(string) );
			dt.Columns.Add( "Server2", typeof(string) );
			dt.Columns.Add( "Overlap", typeof(int) );
		}
	}
}
