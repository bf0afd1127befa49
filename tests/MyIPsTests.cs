/*
 * GUI tests of the main form, frmMain, each run through ProgramHelper's RunGui with a fresh data
 * directory. A test writes a config with WriteConfig, where the leading 1 or 0 of each name marks
 * that DNSBL checked or not, and starts the form. It then drives the form by calling private
 * handlers by name through Call and reads private controls through Get. Modal boxes are handled
 * through OnModal, or closed and listed in ClosedBoxes. Pump and WaitFor let background workers
 * and pending UI messages finish before the asserts.
 */
using System;
using System.Drawing;
using System.Linq;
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
        public void Start_ListsTheDefaultDNSBLs_AndWarnsWhenTheVendorSiteCantBeReached()
        {
            // With no config in the directory, the form falls back on its default seven DNSBLs,
            // all checked. lvwIPs gets 10 columns: the number, the IP, one for each DNSBL, and the
            // last info.
            string sDir = NewDataDir();
            ClosedBoxes.Clear();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);

                ListView lvwServers = Get<ListView>(Main, "lvwServers");
                Assert.Equal(7, lvwServers.Items.Count);
                Assert.Equal("sbl-xbl.spamhaus.org", lvwServers.Items[0].Text);
                Assert.Equal(7, Main.m_ServerInfoCollection.CheckedCount);
                Assert.Equal(10, Get<ListView>(Main, "lvwIPs").Columns.Count);
                Assert.Equal(frmMain.BLM_TITLE, Main.Text);
                // The start-up web check gets no answer in the test run, so both the status bar
                // and a box report a possible connection problem.
                Assert.Equal("There may be a problem with your Internet connection", StatusText(Main));
                Assert.Contains(ClosedBoxes, s => s.Contains("possible problem with your Internet connection"));
                Main.Dispose();
            });
        }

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
                // The first column numbers the rows from 1.
                Assert.Equal("3", lvwIPs.Items[2].Text);
                Assert.Equal("ips.txt loaded (3 IPs obtained, 1 duplicate found)", StatusText(Main));
                Main.Dispose();
            });
        }

        [Fact]
        public void Query_FillsEachIPsCellsAndTheServerCountsAndRanks()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                // All three DNSBLs are checked. bl-a.test lists the first and second IPs,
                // bl-b.test only the second, and nolist.test none, which gives found counts of 2,
                // 1 and 0.
                frmMain Main = StartWithQueriedIPs(sDir, "1bl-a.test", "1bl-b.test", "1nolist.test");

                ListView lvwIPs = Get<ListView>(Main, "lvwIPs");
                // columns: #, IP, bl-a.test, bl-b.test, nolist.test, last info
                ListViewItem Row2 = lvwIPs.Items[1];
                // The second IP's bl-a.test and bl-b.test cells, which list it, get a black back
                // and yellow text. nolist.test's cell for it, and bl-a.test's cell for the
                // unlisted third IP, are blue.
                Assert.Equal(Color.Black, Row2.SubItems[2].BackColor);
                Assert.Equal(Color.Yellow, Row2.SubItems[3].ForeColor);
                Assert.Equal(Color.Blue, Row2.SubItems[4].ForeColor);
                Assert.Contains("bl-b.test: 127.0.0.4", Row2.SubItems[5].Text);
                Assert.Equal(Color.Blue, lvwIPs.Items[2].SubItems[2].ForeColor);

                ServerInfoCollection Servers = Main.m_ServerInfoCollection;
                // Found plus not found is 3 for each DNSBL, one per IP. The rank follows the found
                // count, so 2 ranks first and 0 ranks third.
                Assert.Equal(new long[] { 2, 1, 0 }, new[] { Servers[0].m_lFoundCount, Servers[1].m_lFoundCount, Servers[2].m_lFoundCount });
                Assert.Equal(new long[] { 1, 2, 3 }, new[] { Servers[0].m_lNotFoundCount, Servers[1].m_lNotFoundCount, Servers[2].m_lNotFoundCount });
                Assert.Equal(new[] { 1, 2, 3 }, new[] { Servers[0].m_iRankScore, Servers[1].m_iRankScore, Servers[2].m_iRankScore });
                ListView lvwServers = Get<ListView>(Main, "lvwServers");
                // In lvwServers the second column shows the rank and the third the found count.
                Assert.Equal("1", lvwServers.Items[0].SubItems[1].Text);
                Assert.Equal("2", lvwServers.Items[0].SubItems[2].Text);
                Assert.StartsWith("Done.  IPs:3,", StatusText(Main));
                // 2 of the 3 IPs are listed somewhere, which gives 66.7%.
                Assert.EndsWith("Blacklisted:2 (66.7%)", StatusText(Main));
                Main.Dispose();
            });
        }
    
        [Fact]
        public void Query_StopsWhenAsked()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1bl-a.test", "1nolist.test");
            string sIPFile = Path.Combine(sDir, "ips.txt");
            // 250 IPs keep the worker busy long enough for the stop to land mid-query.
            File.WriteAllLines(sIPFile, Enumerable.Range(1, 250).Select(i => "198.51.100." + i));
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Main.ReadIPFile(sIPFile);

                Main.StartMIP();
                Call(Main, "menuQueryStop_Click", null, EventArgs.Empty);
                // m_DNSBLWorker goes back to null once the worker has finished.
                Assert.True(WaitFor(() => Get<object>(Main, "m_DNSBLWorker") == null));

                Assert.Equal("Cancelled", StatusText(Main));
                Assert.False(Main.m_QryStats.m_bCompleted);
                // nolist.test lists no IP, so its not-found count is the number of IPs answered; a
                // count under 250 shows the query ended early.
                Assert.True(Main.m_ServerInfoCollection[1].m_lNotFoundCount < 250);
                Main.Dispose();
            });
        }

        [Fact]
        public void SmtpLog_LoadsTheClientIPsOfTheLog()
        {
            string sDir = NewDataDir();
            string sLog = Path.Combine(sDir, "ex261201.log");
            // c-ip is the third field, and the QUIT line has '-' there.
            File.WriteAllLines(sLog, new[] {
                "#Software: Microsoft Internet Information Services 6.0",
                "#Fields: date time c-ip cs-username cs-method",
                "2026-12-01 10:00:00 192.0.2.7 - HELO",
                "2026-12-01 10:00:01 - - QUIT",
                "2026-12-01 10:00:02 192.0.2.8 - HELO",
                "2026-12-01 10:00:03 192.0.2.7 - MAIL" });
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);

                // The '-' client is dropped, which gives 3 IPs, whereas SmtpLogHelper on its own
                // hands on every value, '-' included.
                Assert.Equal(3, Main.ReadSmtpLogFile(sLog));

                Assert.Equal(new[] { "192.0.2.7", "192.0.2.8", "192.0.2.7" },
                    Main.m_ServerInfoCollection.m_IPAddrColl.Cast<string>().ToArray());
                Assert.Equal("ex261201.log loaded (3 IPs obtained, 1 duplicate found)", StatusText(Main));

                // a log with no c-ip field gives no IPs, not its first column's
                File.WriteAllLines(sLog, new[] { "#Fields: s-ip cs-method", "192.0.2.25 HELO" });
                Assert.Equal(0, Main.ReadSmtpLogFile(sLog));
                Main.Dispose();
            });
        }

        [Fact]
        public void DNSBLList_AddRenameDeleteAndCheck_IsSavedOnExitAndReadBack()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1bl-a.test", "1bl-b.test");
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                ListView lvwServers = Get<ListView>(Main, "lvwServers");

                // This adds NEW-SERVER as the third DNSBL, and the label edit then renames it in
                // the collection.
                Call(Main, "menuDNSBLAdd_Click", null, EventArgs.Empty);
                Assert.Equal("NEW-SERVER", lvwServers.Items[2].Text);
                Call(Main, "lvwServers_AfterLabelEdit", null, new LabelEditEventArgs(2, "nolist.test"));
                lvwServers.Items[2].Text = "nolist.test";  // as the list view does after the edit
                lvwServers.Items[0].Selected = true;
                // This deletes the selected bl-a.test and leaves bl-b.test and nolist.test.
                // Unchecking all, checking all, then unchecking the first item leaves only
                // nolist.test checked.
                Call(Main, "menuDNSBLDelete_Click", null, EventArgs.Empty);
                Call(Main, "menuDNSBLUncheckAll_Click", null, EventArgs.Empty);
                Assert.Equal(0, Main.m_ServerInfoCollection.CheckedCount);
                Call(Main, "menuDNSBLCheckAll_Click", null, EventArgs.Empty);
                lvwServers.Items[0].Checked = false;
                // Closing saves the changed list, so a new form reads it back.
                Main.Close();

                frmMain Again = StartMainForm(sDir);
                ServerInfoCollection Servers = Again.m_ServerInfoCollection;
                Assert.Equal(2, Servers.Count);
                Assert.Equal("bl-b.test", Servers[0].m_sServer);
                Assert.False(Servers[0].m_bChecked);
                Assert.Equal("nolist.test", Servers[1].m_sServer);
                Assert.True(Servers[1].m_bChecked);
                // The lvwIPs columns run #, IP, bl-b.test, nolist.test, so the second DNSBL sits
                // at index 3.
                Assert.Equal("nolist.test", Get<ListView>(Again, "lvwIPs").Columns[3].Text);
                Again.Dispose();
            });
        }

        [Fact]
        public void DNSBLList_InsertAndDeleteKeys_AddAndDeleteAServer()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1bl-a.test", "1bl-b.test");
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                ListView lvwServers = Get<ListView>(Main, "lvwServers");
                const int WM_KEYDOWN = 0x0100;

                // Key presses go straight to the list view's WndProc as WM_KEYDOWN messages.
                // Insert appends NEW-SERVER and Delete removes the selected server.
                Call(lvwServers, "WndProc", Message.Create(lvwServers.Handle, WM_KEYDOWN, (IntPtr)Keys.Insert, IntPtr.Zero));
                Assert.Equal("NEW-SERVER", lvwServers.Items[2].Text);
                lvwServers.Items[0].Selected = true;
                Call(lvwServers, "WndProc", Message.Create(lvwServers.Handle, WM_KEYDOWN, (IntPtr)Keys.Delete, IntPtr.Zero));
                Assert.Equal(new[] { "bl-b.test", "NEW-SERVER" }, Main.m_ServerInfoCollection.Cast<ServerInfo>().Select(s => s.m_sServer));
                Main.Dispose();
            });
        }

        [Fact]
        public void DNSBLList_ADeleteOrARenameAlone_IsSavedOnExit()
        {
            // no server checked, so loading the list marks nothing changed
            string sDir = NewDataDir();
            WriteConfig(sDir, "0bl-a.test", "0bl-b.test");
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Get<ListView>(Main, "lvwServers").Items[1].Selected = true;
                // A delete alone, with no check changed, still marks the list for saving on close.
                Call(Main, "menuDNSBLDelete_Click", null, EventArgs.Empty);
                Main.Close();

                Main = StartMainForm(sDir);
                Assert.Equal(new[] { "bl-a.test" }, Main.m_ServerInfoCollection.Cast<ServerInfo>().Select(s => s.m_sServer));
                // A rename alone is saved in the same way.
                Call(Main, "lvwServers_AfterLabelEdit", null, new LabelEditEventArgs(0, "bl-c.test"));
                Get<ListView>(Main, "lvwServers").Items[0].Text = "bl-c.test";  // as the list view does after the edit
                Main.Close();

                Main = StartMainForm(sDir);
                Assert.Equal(new[] { "bl-c.test" }, Main.m_ServerInfoCollection.Cast<ServerInfo>().Select(s => s.m_sServer));
                Main.Dispose();
            });
        }

        [Fact]
        public void Alerts_NameTheZoneThatNeverAnswersAndTheOneThatListsNothing()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1slow.test", "1nolist.test", "1bl-a.test");
            string sIPFile = Path.Combine(sDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1", "192.0.2.3" });
            string sAlerts = null;
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Main.ReadIPFile(sIPFile);
                OnModal = Box =>
                {
                    if (Box is ConclusionDlg) sAlerts = Get<RichTextBox>(Box, "rtxtConclusion").Text;
                    Box.Close();
                };
                // the worker's reports for each IP: slow.test timed out, nolist.test did not list it
                Main.Query_UpdIPItem(0, "bl-a.test: 127.0.0.2", "$8000,-3,+2");
                Call(Main, "Query_UpdServerItems", "$8000,-3,+2");
                Main.Query_UpdIPItem(1, "", "$8000,-3,-2");
                Call(Main, "Query_UpdServerItems", "$8000,-3,-2");
                // Query_Done opens the conclusion dialog when there is something to warn of, and
                // Pump lets it open so OnModal can read it.
                Call(Main, "Query_Done", "Done.");
                Pump(500);

                Assert.Contains("completely unresponsive:\r\n\r\n    slow.test", sAlerts);
                Assert.Contains("had no blacklisted IPs:\r\n\r\n    slow.test\r\n    nolist.test", sAlerts);
                Assert.DoesNotContain("bl-a.test", sAlerts);
                Main.Dispose();

                // the one checked server lists every IP: no alert, an unchecked server aside
                sAlerts = null;
                WriteConfig(sDir, "1bl-a.test", "0nolist.test");
                Main = StartMainForm(sDir);
                Main.ReadIPFile(sIPFile);
                Main.Query_UpdIPItem(0, "bl-a.test: 127.0.0.2", "+2");
                Call(Main, "Query_UpdServerItems", "+2");
                Main.Query_UpdIPItem(1, "bl-a.test: 127.0.0.2", "+2");
                Call(Main, "Query_UpdServerItems", "+2");
                Call(Main, "Query_Done", "Done.");
                Pump(500);
                // bl-a.test listed both IPs and nolist.test is unchecked, so no conclusion dialog
                // opens and sAlerts stays null.
                Assert.Null(sAlerts);
                Main.Dispose();
            });
        }

        [Fact]
        public void BestCombinations_AndTheirReports_AfterAQuery()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartWithQueriedIPs(sDir, "1bl-a.test", "1bl-b.test", "1nolist.test");
                // what Query_Done starts in the PRO edition
                Call(Main, "StartBC");
                // m_BCWorker returns to null once the search for combinations has finished.
                Assert.True(WaitFor(() => Get<object>(Main, "m_BCWorker") == null));

                Assert.Equal(new[] { "0|0|2", "0,1|0,1|2", "0,1,2|0,1,2|2" }, Main.m_sBestComboColl.Cast<string>().ToArray());

                ReportDlg Rpt = new ReportDlg(Main);
                Rpt.PrepRpt_BestCombinations(ref Main.m_ServerInfoCollection, Main.m_sBestComboColl);
                // In combination '2', bl-a.test brings both listed IPs, one of which no other
                // DNSBL lists, and bl-b.test adds none. Two of the three IPs covered gives
                // 66.666%.
                var Members = Rpt.m_dsBestCombos.Tables["tblComboMember"].Select("ComboName = '2'");
                Assert.Equal(new object[] { "bl-a.test", 2, 2, 1 },
                    new[] { Members[0]["ServerName"], Members[0]["BLContributions"], Convert.ToInt32(Members[0]["BLSoleTotal"]), Members[0]["BLUnique"] });
                Assert.Equal(0, Members[1]["BLContributions"]);
                Assert.Equal(66.666f, (float)Rpt.m_dsBestCombos.Tables["tblServerCombo"].Rows[0]["BLCoveragePct"], 2);

                Rpt.PrepRpt_OverlapMatrix(ref Main.m_ServerInfoCollection);
                var Overlap = Rpt.m_dsOverlapMatrix.Tables["tblServerOverlap"];
                // There is one row for each ordered pair of the 3 DNSBLs, 9 in all. BL 1 and BL 2
                // share the second IP, and a DNSBL paired with itself gives -1, as BL 3 shows.
                Assert.Equal(9, Overlap.Rows.Count);
                Assert.Equal(1, Overlap.Select("Server1 = 'BL 1' AND Server2 = 'BL 2'")[0]["Overlap"]);
                Assert.Equal(-1, Overlap.Select("Server1 = 'BL 3' AND Server2 = 'BL 3'")[0]["Overlap"]);
                // The report viewer's first child holds the report text shown.
                string sShown = Get<Control>(Rpt, "RptVwr").Controls[0].Text;
                Assert.Contains("@TotalDNSBLs: 3", sShown);
                Assert.Contains("BL 2 | bl-b.test", sShown);
                Rpt.Dispose();

                // the free edition's toolbar button shows the sample instead
                bool bPicture = false;
                OnModal = Box => { bPicture = Box is SampleReportDlg && Get<PictureBox>(Box, "pictSampleRpt").Image != null; Box.Close(); };
                // This opens a modal box, and OnModal checks that it is the sample dialog with an
                // image loaded before closing it.
                Call(Main, "PreviewRpt_BestCombo");
                Assert.True(bPicture);
                Main.Dispose();
            });
        }

        [Fact]
        public void ExportCSV_WritesTheHeaderOnceAndAppendsTheRowsOfTheLastQuery()
        {
            string sDir = NewDataDir();
            string sDNSBLCsv = Path.Combine(sDir, "dnsbl.csv");
            string sIPCsv = Path.Combine(sDir, "ip.csv");
            RunGui(() =>
            {
                // bl-b.test is unchecked, so it is left out of both CSV files.
                frmMain Main = StartWithQueriedIPs(sDir, "1bl-a.test", "0bl-b.test", "1nolist.test");
                // Two exports go to the same files. The header is written once and the rows are
                // appended, so there are 1 + 2×2 = 5 DNSBL lines and 1 + 2×3 = 7 IP lines.
                for (int i = 0; i < 2; i++)
                {
                    Assert.True((bool)Call(Main, "ExportCSV_DNSBLStats", sDNSBLCsv));
                    Assert.True((bool)Call(Main, "ExportCSV_IPStats", sIPCsv));
                }
                Main.Dispose();
            });

            string[] sDNSBLArr = File.ReadAllLines(sDNSBLCsv);
            Assert.Equal(5, sDNSBLArr.Length);
            Assert.StartsWith("DateTime, DNSBL Server, Rank,", sDNSBLArr[0]);
            // For bl-a.test: rank 1, found 2, not found 1, 66 percent.
            Assert.Matches(@", bl-a\.test, 1, 2, 1, 66, \d+, 0, 100$", sDNSBLArr[1]);
            Assert.Contains(", nolist.test, 2, 0, 3, 0, ", sDNSBLArr[2]);
            string[] sIPArr = File.ReadAllLines(sIPCsv);
            Assert.Equal(7, sIPArr.Length);
            // Dots in server names become underscores in the IP file's header.
            Assert.Equal("IP, bl-a_test, nolist_test, Last Info Returned - NB: positive=blacklisted; negative=unlisted", sIPArr[0]);
            Assert.Matches(@"^192\.0\.2\.1, \+\d+, -\d+, bl-a\.test: 127\.0\.0\.2$", sIPArr[1]);
            // The third IP, listed nowhere, has two negative cells and an empty last info.
            Assert.Matches(@"^192\.0\.2\.3, -\d+, -\d+, $", sIPArr[3]);
        }
    }
}
