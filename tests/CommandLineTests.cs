/*
 * Tests the unattended command line. Each run goes through the program's Main via ProgramHelper
 * and must query, then write its report or log its failure to BLMonitor.ERR, without leaving a
 * message box open. ClosedBoxes gathers the boxes ProgramHelper had to close, so each run clears
 * it first and expects it empty afterwards. The last test calls BLMCmdLineArgs.Parse directly.
 */
using System;
using System.IO;
using DNSBLTracker;
using Xunit;
using static BLMonitor.Tests.ProgramHelper;

namespace BLMonitor.Tests
{
    /// <summary>
    /// The unattended command line, run through the program's Main.
    /// </summary>
    public class CommandLineTests
    {
        [Fact]
        public void ExportRun_QueriesWritesTheReportAndClosesWithNoBoxWaiting()
        {
            // Main starts in one directory while /STARTDIR names another, so the config is found
            // only through STARTDIR.
            string sStartDir = NewDataDir();
            string sDataDir = NewDataDir();
            WriteConfig(sDataDir, "1bl-a.test", "1nolist.test");
            // With the default config name gone, only /CFGNAME:alt can lead the run to
            // BLMonitor_alt.XML.
            File.Move(Path.Combine(sDataDir, "BLMonitor.XML"), Path.Combine(sDataDir, "BLMonitor_alt.XML"));
            string sIPFile = Path.Combine(sDataDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1", "192.0.2.3" });
            string sReport = Path.Combine(sDataDir, "report.html");
            ClosedBoxes.Clear();

            RunMain(sStartDir, "/STARTDIR:" + sDataDir, "/CFGNAME:alt", "/IPSRC:" + sIPFile, "/EXPORT:" + sReport);

            Assert.Empty(ClosedBoxes);
            string sText = File.ReadAllText(sReport);
            Assert.Contains("@TotalIPs: 2", sText);
            Assert.Contains("bl-a.test | ", sText);
            Assert.Contains("nolist.test | ", sText);
            // Beyond the report, the run leaves no rptServerStats directory and no error log.
            Assert.False(Directory.Exists(Path.Combine(sDataDir, "rptServerStats")));
            Assert.False(File.Exists(Path.Combine(sDataDir, "BLMonitor.ERR")));
        }

        [Fact]
        public void ExportRun_ThatFails_LogsToTheErrorFile()
        {
            string sDataDir = NewDataDir();
            WriteConfig(sDataDir, "1bl-a.test");
            string sIPFile = Path.Combine(sDataDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1" });

            ClosedBoxes.Clear();

            // The PDF's folder doesn't exist, so the export fails. With no /STARTDIR, the error is
            // logged in the start directory and names the path.
            RunMain(sDataDir, "/IPSRC:" + sIPFile, "/EXPORTPDF:" + Path.Combine(sDataDir, "no-such-dir", "r.pdf"));

            Assert.Empty(ClosedBoxes);
            Assert.Contains("no-such-dir", File.ReadAllText(Path.Combine(sDataDir, "BLMonitor.ERR")));
        }

        [Fact]
        public void MyMailServersRun_QueriesTheSavedServersAndExportsTheSummary_OrLogsWhyNot()
        {
            string sDataDir = NewDataDir();
            // The master list holds two DNSBLs, while the config checks only bl-a.test.
            File.WriteAllLines(Path.Combine(sDataDir, "MasterDNSBL.txt"), new[] { "bl-a.test", "nolist.test" });
            BLMSettings Settings = new BLMSettings();
            Settings.m_DNSBLArr = new[] { "1bl-a.test" };
            Settings.m_MailSvrColl.Add("mx1", "192.0.2.1", "Main", true);
            Assert.True(Settings.WriteConfig(Path.Combine(sDataDir, "BLMonitor.XML")));
            string sReport = Path.Combine(sDataDir, "mms.html");
            ClosedBoxes.Clear();

            RunMain(sDataDir, "/RPTID:2", "/EXPORTHTML:" + sReport);

            Assert.Empty(ClosedBoxes);
            Assert.False(File.Exists(Path.Combine(sDataDir, "BLMonitor.ERR")));
            string sText = File.ReadAllText(sReport);
            Assert.Contains("mx1 | 192.0.2.1 | Main | True", sText);
            Assert.Contains("@TotalIPs: 2", sText);  // mx1 against both DNSBLs of the master list
            Assert.Contains("192.0.2.1 (mx1) is blacklisted on bl-a.test", sText);

            // no mail servers saved: nothing to query, and the error log says so
            Settings.m_MailSvrColl.Clear();
            Assert.True(Settings.WriteConfig(Path.Combine(sDataDir, "BLMonitor.XML")));
            File.Delete(sReport);

            RunMain(sDataDir, "/RPTID:2", "/EXPORTHTML:" + sReport);

            // Nothing is exported when there is nothing to query.
            Assert.False(File.Exists(sReport));
            Assert.Contains("No mail servers were specified", File.ReadAllText(Path.Combine(sDataDir, "BLMonitor.ERR")));
        }

        [Fact]
        public void Directives_PickTheExportTypeFromTheExtensionOrTheDirective()
        {
            // Directive names match regardless of case. /EXPORT with an .XLS path becomes export
            // type 8 and keeps its path under the XLS index, and /MAILTO also turns mailing on.
            BLMCmdLineArgs Args = new BLMCmdLineArgs(new[] { "/export:C:\\r.XLS", "/RPTID:1", "/MAILTO:a@b.example" });
            Assert.Equal(0, Args.Parse());
            Assert.Equal(8, Args.m_iExportType);
            Assert.Equal("C:\\r.XLS", Args.m_CmdLn.GetStr(BLMCmdLineArgs.INDEX_EXPORTXLS));
            Assert.True(Args.m_bExporting && Args.m_bMailing);
            Assert.Equal(1, Args.m_iRptID);

            // A type-specific directive such as /EXPORTRTF sets its own type, 7, and the export
            // path directly.
            Args = new BLMCmdLineArgs(new[] { "/EXPORTRTF:r.rtf" });
            Args.Parse();
            Assert.Equal(7, Args.m_iExportType);
            Assert.Equal("r.rtf", Args.m_sExportPath);

            // A .txt path matches no export type, so nothing is exported and the type stays -1.
            // The report ID defaults to 0, and an absent directive's value is an empty string.
            Args = new BLMCmdLineArgs(new[] { "/EXPORT:r.txt" });
            Args.Parse();
            Assert.False(Args.m_bExporting);
            Assert.Equal(-1, Args.m_iExportType);
            Assert.Equal(0, Args.m_iRptID);
            Assert.Equal("", Args.m_CmdLn.m_Values[BLMCmdLineArgs.INDEX_MAILTO]);

            // An unknown directive makes Parse return non-zero.
            Assert.NotEqual(0, new BLMCmdLineArgs(new[] { "/NOSUCH:x" }).Parse());
        }
    }
}
