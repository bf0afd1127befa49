using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DNSBLTracker;
using Xunit;
using static BLMonitor.Tests.ProgramHelper;

namespace BLMonitor.Tests
{
    public class MyIPsTests
    {
        [Fact]
        public void OpenIPFile_FillsTheListAndTellsWhatWasLoaded()
        {
            string sDir = NewDataDir();
            string sIPFile = Path.Combine(sDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "# my IPs", "192.0.2.1", " 192.0.2.2 ", "192.0.2.1", "not-an-ip", "" });
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);

                int iLoaded = Main.ReadIPFile(sIPFile);

                ListView lvwIPs = Get<ListView>(Main, "lvwIPs");
                Assert.Equal(3, iLoaded);
                Assert.Equal(new[] { "192.0.2.1", "192.0.2.2", "192.0.2.1" },
                    new[] { lvwIPs.Items[0].SubItems[1].Text, lvwIPs.Items[1].SubItems[1].Text, lvwIPs.Items[2].SubItems[1].Text });
                Assert.Equal("3", lvwIPs.Items[2].Text);
                Assert.Equal("ips.txt loaded (3 IPs obtained, 1 duplicate found)", StatusText(Main));
                Main.Dispose();
            });
        }

        [Fact]
        public void Query_FillsEachIPsCellsAndTheServerCountsAndRanks()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1bl-a.test", "1bl-b.test", "1nolist.test");
            string sIPFile = Path.Combine(sDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1", "192.0.2.2", "192.0.2.3" });
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Main.ReadIPFile(sIPFile);

                Main.StartMIP();
                Assert.True(WaitFor(() => Main.m_QryStats.m_bCompleted));

                ListView lvwIPs = Get<ListView>(Main, "lvwIPs");
                // columns: #, IP, bl-a.test, bl-b.test, nolist.test, last info
                ListViewItem Row2 = lvwIPs.Items[1];
                Assert.Equal(Color.Black, Row2.SubItems[2].BackColor);
                Assert.Equal(Color.Yellow, Row2.SubItems[3].ForeColor);
                Assert.Equal(Color.Blue, Row2.SubItems[4].ForeColor);
                Assert.Contains("bl-b.test: 127.0.0.4", Row2.SubItems[5].Text);
                Assert.Equal(Color.Blue, lvwIPs.Items[2].SubItems[2].ForeColor);

                ServerInfoCollection Servers = Main.m_ServerInfoCollection;
                Assert.Equal(new long[] { 2, 1, 0 }, new[] { Servers[0].m_lFoundCount, Servers[1].m_lFoundCount, Servers[2].m_lFoundCount });
                Assert.Equal(new long[] { 1, 2, 3 }, new[] { Servers[0].m_lNotFoundCount, Servers[1].m_lNotFoundCount, Servers[2].m_lNotFoundCount });
                Assert.Equal(new[] { 1, 2, 3 }, new[] { Servers[0].m_iRankScore, Servers[1].m_iRankScore, Servers[2].m_iRankScore });
                ListView lvwServers = Get<ListView>(Main, "lvwServers");
                Assert.Equal("1", lvwServers.Items[0].SubItems[1].Text);
                Assert.Equal("2", lvwServers.Items[0].SubItems[2].Text);
                Assert.StartsWith("Done.  IPs:3,", StatusText(Main));
                Assert.EndsWith("Blacklisted:2 (66.7%)", StatusText(Main));
                Main.Dispose();
            });
        }
    }
}
