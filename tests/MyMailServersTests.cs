/*
 * Drives the main form through its My Mail Servers features and checks the mails dropped into the
 * pickup folder. The first test adds a server and a master list through the settings dialog. It
 * then runs a query pass, lets the timer start a second pass, and reads back the preview and the
 * e-mailed report. The second test checks that a failed print leaves the scheduled query flag set.
 * Each OnModal handler answers dialogs as the closer timer finds them, so the order of its
 * branches matters.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DNSBLTracker;
using Xunit;
using static BLMonitor.Tests.ProgramHelper;

namespace BLMonitor.Tests
{
    public class MyMailServersTests
    {
        public const string MAIL_DIR = "/tmp/blmonitor-test-mail";  // the pickup folder of App.config

        /// <summary>
        /// Returns the text of every file in MAIL_DIR, oldest write first, then empties the folder
        /// so the next call sees only newer mails; creating the folder first keeps GetFiles from
        /// throwing before anything was sent.
        /// </summary>
        public static string[] TakeMails()
        {
            Directory.CreateDirectory(MAIL_DIR);
            string[] sMailArr = Directory.GetFiles(MAIL_DIR).OrderBy(f => File.GetLastWriteTime(f)).Select(File.ReadAllText).ToArray();
            foreach (string sFile in Directory.GetFiles(MAIL_DIR)) File.Delete(sFile);
            return sMailArr;
        }

        [Fact]
        public void MailServerAddedInSettings_IsQueriedAgainstTheMasterListAndReported()
        {
            string sDir = NewDataDir();
            File.WriteAllLines(Path.Combine(sDir, "MasterDNSBL.txt"), new[] { "# master", "nolist.test" });
            string sMyList = Path.Combine(sDir, "mylist.txt");
            File.WriteAllLines(sMyList, new[] { "bl-a.test", "nolist.test" });
            // Drops mails left by earlier runs, so the Single at the end counts only this test's
            // mail.
            TakeMails();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                // The comment line of MasterDNSBL.txt is not counted: one entry is loaded.
                Assert.Single(Main.m_Settings.m_MasterDNSBLColl);

                // File > Settings, My Mail Servers: Add (its dialog), the user's own master list, OK
                bool bAdded = false;
                OnModal = Box =>
                {
                    if (Box is MailServerInfoDlg)
                    {
                        Get<TextBox>(Box, "txtName").Text = "mx1";
                        Get<TextBox>(Box, "txtIP").Text = "192.0.2.1";
                        Get<TextBox>(Box, "txtDesc").Text = "Main";
                        Box.DialogResult = DialogResult.OK;
                    }
                    else if (Box is SettingsDlg && !bAdded)
                    {
                        // Set before the queued steps run, so the next time the closer finds the
                        // dialog it takes the OK branch instead of adding a second server.
                        bAdded = true;
                        // Queued rather than run here because the Add click opens
                        // MailServerInfoDlg modally; run from the dialog's own message loop, the
                        // closer keeps ticking and answers that nested dialog through the first
                        // branch.
                        Box.BeginInvoke(new MethodInvoker(() =>
                        {
                            Call(Box, "btnAddMailServer_Click", null, EventArgs.Empty);
                            Get<RadioButton>(Box, "rbUseMyMasterList").Checked = true;
                            Call(Box, "rbUseMyMasterList_Click", null, EventArgs.Empty);
                            Get<TextBox>(Box, "txtMyMasterListPath").Text = sMyList;
                        }));
                    }
                    else if (Box is SettingsDlg)
                    {
                        Call(Box, "btnOK_Click", null, EventArgs.Empty);
                        Box.DialogResult = DialogResult.OK;
                    }
                    else Box.Close();
                };
                Call(Main, "menuFileSettings_Click", null, EventArgs.Empty);
                OnModal = null;
                Assert.Equal("Main", Main.m_Settings.m_MailSvrColl[0].m_sDesc);
                // The user's list, bl-a.test and nolist.test, now replaces the one-entry master
                // list.
                Assert.Equal(2, Main.m_Settings.m_MasterDNSBLColl.Count);

                // Query > Start on the My Mail Servers tab
                Get<TabControl>(Main, "tabMain").SelectedIndex = 1;
                Call(Main, "menuQueryStart_Click", null, EventArgs.Empty);
                // The worker field is cleared when a pass ends, and the completed flag shows the
                // pass ran rather than never started.
                Assert.True(WaitFor(() => Main.m_MMSWorker == null && Main.m_MMSQryStats.m_bCompleted));

                ListView lvwBL = Get<ListView>(Main, "lvwBlacklistedSvrs");
                Assert.Single(lvwBL.Items);
                Assert.Equal("    192.0.2.1 (mx1) is blacklisted on bl-a.test", lvwBL.Items[0].SubItems[1].Text);
                string[] sLog = Get<ListView>(Main, "lvwMyServerSts").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToArray();
                Assert.Contains("Querying nolist.test: 192.0.2.1 (mx1)", sLog);
                // One server against two lists makes 2 queries; one blacklisting shows 100.0%, not
                // 50.0%, so the percentage is not taken over the queries.
                Assert.Contains(sLog, s => s.StartsWith("Done.  Queries:2,") && s.EndsWith("Blacklisted:1 (100.0%)"));

                // the timed restart starts the next pass
                long lPeriod = (long)Call(Main, "TicksInMinute", (long)Main.m_Settings.m_iMMSRequeryPeriod);
                // One tick short of the requery period, so a single mainTimer_Tick is expected to
                // reach it and start the next pass, which the NotNull checks at once.
                Main.m_lTickCount = lPeriod - 1;
                Call(Main, "mainTimer_Tick", null, EventArgs.Empty);
                Assert.NotNull(Main.m_MMSWorker);
                Assert.True(WaitFor(() => Main.m_MMSWorker == null));
                // The log keeps the first pass's lines, so two passes give two "Done." lines.
                Assert.Equal(2, Get<ListView>(Main, "lvwMyServerSts").Items.Cast<ListViewItem>().Count(i => i.SubItems[1].Text.StartsWith("Done.")));

                // the summary report preview
                string sReport = null;
                // The report text is read from the viewer's first child control, with fields
                // joined by " | ".
                OnModal = Box => { sReport = Get<Control>(Box, "RptVwr").Controls[0].Text; Box.Close(); };
                Call(Main, "PreviewRpt_MMSSummary");
                Assert.Contains("mx1 | 192.0.2.1 | Main | True", sReport);
                Assert.Contains("192.0.2.1 (mx1) is blacklisted on bl-a.test | 192.0.2.1", sReport);

                // the e-mailed summary (PRO)
                Main.m_Settings.m_sEmailAddress = "me@example.test";
                Assert.True((bool)Call(Main, "EmailRpt_MMSSummary"));
                string sMail = TakeMails().Single();
                Assert.Contains("Subject: BL-Monitor Report for My Mail Server queries started on", sMail);
                Assert.Contains("To: me@example.test", sMail);
                // Only the shape of the attachment name is checked: groups of 8, 6 and 5 digits
                // joined by hyphens, then .PDF.
                Assert.Matches("name=\"?\\d{8}-\\d{6}-\\d{5}\\.PDF", sMail);
                Main.Dispose();
            });
        }

        [Fact]
        public void PrintSummary_ThatFails_KeepsTheScheduledQueries()
        {
            string sDir = NewDataDir();
            // ClosedBoxes is static and shared by every test, so it is emptied before this one
            // reads it.
            ClosedBoxes.Clear();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Get<TabControl>(Main, "tabMain").SelectedIndex = 1;
                Main.AddTimerActions(TimerActions.TMRACT_CHKMMS_START);
                // OK in the print dialog; there is no printer here, so printing fails
                OnModal = Box =>
                {
                    // Only the box captioned "Print" is accepted; the error box that follows is
                    // closed by the handler, and the closer records its message.
                    if (Box.Text == "Print") Box.DialogResult = DialogResult.OK;
                    else Box.Close();
                };
                Call(Main, "menuFilePrintSummary_Click", null, EventArgs.Empty);

                Assert.Contains(ClosedBoxes, s => s.Contains("An error has occurred while trying to print"));
                // Masking isolates the scheduled query bit, which must still be set after the
                // print error.
                Assert.Equal(TimerActions.TMRACT_CHKMMS_START, Main.m_TimerActions & TimerActions.TMRACT_CHKMMS_START);
                Main.Dispose();
            });
        }
    }
}
