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
            string sStartDir = NewDataDir();
            string sDataDir = NewDataDir();
            WriteConfig(sDataDir, "1bl-a.test", "1nolist.test");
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

            RunMain(sDataDir, "/IPSRC:" + sIPFile, "/EXPORTPDF:" + Path.Combine(sDataDir, "no-such-dir", "r.pdf"));

            Assert.Empty(ClosedBoxes);
            Assert.Contains("no-such-dir", File.ReadAllText(Path.Combine(sDataDir, "BLMonitor.ERR")));
        }

        [Fact]
        public void Directives_PickTheExportTypeFromTheExtensionOrTheDirective()
        {
            BLMCmdLineArgs Args = new BLMCmdLineArgs(new[] { "/export:C:\\r.XLS", "/RPTID:1", "/MAILTO:a@b.example" });
            Assert.Equal(0, Args.Parse());
            Assert.Equal(8, Args.m_iExportType);
            Assert.Equal("C:\\r.XLS", Args.m_CmdLn.GetStr(BLMCmdLineArgs.INDEX_EXPORTXLS));
            Assert.True(Args.m_bExporting && Args.m_bMailing);
            Assert.Equal(1, Args.m_iRptID);

            Args = new BLMCmdLineArgs(new[] { "/EXPORTRTF:r.rtf" });
            Args.Parse();
            Assert.Equal(7, Args.m_iExportType);
            Assert.Equal("r.rtf", Args.m_sExportPath);

            Args = new BLMCmdLineArgs(new[] { "/EXPORT:r.txt" });
            Args.Parse();
            Assert.False(Args.m_bExporting);
            Assert.Equal(-1, Args.m_iExportType);
            Assert.Equal(0, Args.m_iRptID);
            Assert.Equal("", Args.m_CmdLn.m_Values[BLMCmdLineArgs.INDEX_MAILTO]);

            Assert.NotEqual(0, new BLMCmdLineArgs(new[] { "/NOSUCH:x" }).Parse());
        }
    }
}
