/*
 * Reads the application's command-line directives into typed fields once the base CmdLineArgs
 * parse succeeds. The INDEX_ constants follow the order of the directives in DIRECTIVES and are
 * used to read m_CmdLn values. ExtractInfo decides the export format and target path, and whether
 * mailing is on. GenerateExportPath builds a timestamped file name in the temp folder for the
 * chosen export format.
 */
using System;
using CMS.Utils;
using CMS.Controls;

namespace DNSBLTracker
{
	/// <summary>
	/// Extends the use of standard cmdline args class to provide
	/// the app developer with a "pre-parse" process ability.
	/// </summary>
	public class BLMCmdLineArgs : CmdLineArgs
	{
		#region "Index Info"

		public const int INDEX_STARTDIR	= 0;
		public const int INDEX_CFGNAME	= 1;
		public const int INDEX_RPTID		= 2;
		public const int INDEX_IPSRC		= 3;
		public const int INDEX_EXPORT		= 4;
		public const int INDEX_EXPORTHTML	= 5;
		public const int INDEX_EXPORTPDF	= 6;
		public const int INDEX_EXPORTRTF	= 7;
		public const int INDEX_EXPORTXLS	= 8;
		public const int INDEX_MAILTO		= 9;

		private const string DIRECTIVES = "/STARTDIR:/CFGNAME:/RPTID:/IPSRC:/EXPORT:/EXPORTHTML:/EXPORTPDF:/EXPORTRTF:/EXPORTXLS:/MAILTO:";
		#endregion

		public string m_sStartDir;
		public string m_sCfgName;
		public int m_iRptID;
		public string m_sIPSrc;

		public int m_iExportType;
		public string m_sExportPath;
		public bool m_bExporting;

		public string m_sMailTo;
		public bool m_bMailing;

		public BLMCmdLineArgs(string[] sArgArr) : base(sArgArr)
		{
			// Registered before any parsing, so Parse can match these directive names.
			base.SetDirectives(DIRECTIVES);

			m_sStartDir = "";
			m_sCfgName = "";
			// -1 marks "not yet extracted". ExtractInfo changes it to 0 when /RPTID: is not given.
			m_iRptID = -1;
			m_sIPSrc = "";
			m_iExportType = PrintableListView.ExportType.BLM_NONE_TMP;
			m_sExportPath = "";
			m_bExporting = false;
			m_sMailTo = "";
			m_bMailing = false;
		}

		public int ExtractInfo() 
		{
			int iRet = 0;

			m_sStartDir = m_CmdLn.GetStr(INDEX_STARTDIR);
			m_sCfgName = m_CmdLn.GetStr(INDEX_CFGNAME);
			// The "0" default gives 0 when the directive is absent. Convert.ToInt16 throws on text
			// that is not numeric or is outside the Int16 range.
			m_iRptID = Convert.ToInt16(m_CmdLn.GetStr(INDEX_RPTID, "0"));
			m_sIPSrc = m_CmdLn.GetStr(INDEX_IPSRC);

			m_sExportPath = m_CmdLn.GetStr(INDEX_EXPORT);

			// The generic /EXPORT: path decides the format from its extension, matched without
			// regard to case. The path is also copied into the slot for that format.
			if ( m_sExportPath != "" ) 
			{
				m_bExporting = true;
				string sExt = System.IO.Path.GetExtension(m_sExportPath).ToUpper();

				switch(sExt) 
				{

					case ".HTML":
					case ".HTM":
					m_iExportType = PrintableListView.ExportType.BLM_HTML;
					m_CmdLn.m_Values[INDEX_EXPORTHTML] = m_CmdLn.m_Values[INDEX_EXPORT];
					break;

					case ".RTF":
					case ".DOC":
					m_iExportType = PrintableListView.ExportType.BLM_RTF;
					m_CmdLn.m_Values[INDEX_EXPORTRTF] = m_CmdLn.m_Values[INDEX_EXPORT];
					break;

					case ".PDF":
					m_iExportType = PrintableListView.ExportType.BLM_PDF;
					m_CmdLn.m_Values[INDEX_EXPORTPDF] = m_CmdLn.m_Values[INDEX_EXPORT];
					break;

					case ".XLS":
					m_iExportType = PrintableListView.ExportType.BLM_XLS;
					m_CmdLn.m_Values[INDEX_EXPORTXLS] = m_CmdLn.m_Values[INDEX_EXPORT];
					break;

					default:
					// For an unrecognised extension, exporting is turned off, but m_sExportPath
					// keeps the given path and m_iExportType stays at its default.
					m_bExporting = false;
					break;

				}
				// file extension check
			}
			else if ( m_CmdLn.m_Values[INDEX_EXPORTHTML] != "" ) 
			{
				m_bExporting = true;
				m_iExportType = PrintableListView.ExportType.BLM_HTML;
				m_sExportPath = m_CmdLn.GetStr(INDEX_EXPORTHTML);
			}
			else if ( m_CmdLn.m_Values[INDEX_EXPORTPDF] != "" ) 
			{
				m_bExporting = true;
				m_iExportType = PrintableListView.ExportType.BLM_PDF;
				m_sExportPath = m_CmdLn.GetStr(INDEX_EXPORTPDF);
			}
			else if ( m_CmdLn.m_Values[INDEX_EXPORTRTF] != "" ) 
			{
				m_bExporting = true;
				m_iExportType = PrintableListView.ExportType.BLM_RTF;
				m_sExportPath = m_CmdLn.GetStr(INDEX_EXPORTRTF);
			}
			else if ( m_CmdLn.m_Values[INDEX_EXPORTXLS] != "" ) 
			{
				m_bExporting = true;
				m_iExportType = PrintableListView.ExportType.BLM_XLS;
				m_sExportPath = m_CmdLn.GetStr(INDEX_EXPORTXLS);
			}

			m_sMailTo = m_CmdLn.GetStr(INDEX_MAILTO);
			if ( m_sMailTo != "" ) 
			{
				m_bMailing = true;
			}

			return( iRet );
		}

		public override int Parse()
		{
			int iRet = base.Parse();

			if ( iRet == 0 ) 
			{
				// Values are extracted only after the base parse returns 0. ExtractInfo itself
				// always returns 0.
				iRet = ExtractInfo();
			}

			return( iRet );
		}

		public string GenerateExportPath() 
		{
			string sRet = "";

			string sExt = "";

			switch ( m_iExportType ) 
			{
				case PrintableListView.ExportType.BLM_XLS:
					sExt = "XLS";
					break;

				case PrintableListView.ExportType.BLM_HTML:
					sExt = "HTML";
					break;

				case PrintableListView.ExportType.BLM_RTF:
					sExt = "RTF";
					break;

				// Every type not handled above, including the BLM_NONE_TMP default, gets a PDF
				// extension.
				default:
					sExt = "PDF";
					break;

			}

			DateTime dt = DateTime.Now;

			// The name is the local time down to fractions of a second, in year-month-day and
			// hour-minute-second order, so calls made close together get different names.
			sRet = string.Format("{0}\\{1}.{2}", System.IO.Path.GetTempPath(), dt.ToString("yyyyMMdd-HHmmss-fffff"), sExt);

			return( sRet );
		}

	}
}
