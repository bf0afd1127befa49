/*
 * Drives the main form through its Settings, Register, report-mailing, command-line mail, Help and
 * sponsor-panel paths. Each test checks what the path leaves behind: values read by a fresh start,
 * message-box texts, captured mails, browser-log lines or an HTTP request. Modal boxes are
 * answered by a handler assigned to OnModal before the menu call that opens them. Each handler
 * closes the box or sets its DialogResult, since a modal box left open would keep the menu call
 * from returning. TakeMails is called before a run with its result dropped and after it with
 * Single, so exactly one mail must come from the run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DNSBLTracker;
using Xunit;
using static BLMonitor.Tests.ProgramHelper;
using static BLMonitor.Tests.MyMailServersTests;

namespace BLMonitor.Tests
{
    public class SettingsMailHelpTests
    {
        /// <summary>
        /// Matches the attachment header case-insensitively, so only parts marked as attachments
        /// are counted; the report mail below must give 5.
        /// </summary>
        static int CountAttachments(string sMail)
        {
            return Regex.Matches(sMail, "Content-Disposition: attachment", RegexOptions.IgnoreCase).Count;
        }

        /// <summary>
        /// Settings on the General, SQL connection and criteria pages are accepted with OK. The
        /// form is then closed and a second main form is started on the same directory, so the
        /// asserts check what was written to disk, not the object the dialog edited.
        /// </summary>
        [Fact]
        public void SettingsPages_WrittenOnOK_ComeBackOnTheNextStart()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                OnModal = Box =>
                {
                    if (Box is SettingsDlg)
                    {
                        Get<TextBox>(Box, "txtEmailAddr").Text = "me@example.test";
                        Get<NumericUpDown>(Box, "nudMMSRequeryPeriod").Value = 300;
                        Get<CheckBox>(Box, "chkMMSSendOnlyWhenBlacklisted").Checked = true;
                        Get<RadioButton>(Box, "rbSQLServerAuth").Checked = true;
                        Get<TextBox>(Box, "txtServerName").Text = "127.0.0.1,14330";
                        Get<TextBox>(Box, "txtUsername").Text = "blm";
                        Get<TextBox>(Box, "txtPassword").Text = "secret";
                        RadioButton rbLastWeek = Get<RadioButton>(Box, "rbLastWeek");
                        rbLastWeek.Checked = true;
                        // Setting Checked in code raises no Click event, so the date-range handler
                        // is called directly; the LASTWEEK shortcut and start date asserted later
                        // depend on it.
                        Call(Box, "pgSQLCriteria_DateRange_RB_Clicked", rbLastWeek, EventArgs.Empty);
                        Get<NumericUpDown>(Box, "nudIPLimit").Value = 250;
                        Get<TextBox>(Box, "txtSubject").Text = "offer";
                        // btnOK_Click stores the page values, and setting DialogResult ends the
                        // modal dialog as if OK had been pressed.
                        Call(Box, "btnOK_Click", null, EventArgs.Empty);
                        Box.DialogResult = DialogResult.OK;
                    }
                    else Box.Close();
                };
                Call(Main, "menuFileSettings_Click", null, EventArgs.Empty);
                // Cleared before the restart so this handler does not answer any box the second
                // start shows.
                OnModal = null;
                Main.Close();

                BLMSettings Read = StartMainForm(sDir).m_Settings;
                Assert.Equal(300, Read.m_iMMSRequeryPeriod);
                Assert.True(Read.m_bMMSSendOnlyWhenBlacklisted);
                // Checking rbSQLServerAuth must be stored as authentication type 1.
                Assert.Equal(1, Read.m_ConnSettings.m_iAuthType);
                Assert.Equal("127.0.0.1,14330", Read.m_ConnSettings.m_sServerName);
                Assert.Equal("blm", Read.m_ConnSettings.m_sUsername);
                DateTime dtStart = DateTime.MinValue, dtEnd = DateTime.MinValue;
                // The expected start is computed at test time, so the assert holds on whatever day
                // the test runs; Convert.ToDateTime parses the stored string in the current
                // culture.
                new CMS.Utils.DTHelper().SetDates_LastWeek(ref dtStart, ref dtEnd);
                Assert.Equal("LASTWEEK", Read.m_Criteria.m_sDateRangeShortcut);
                Assert.Equal(dtStart, Convert.ToDateTime(Read.m_Criteria.m_sStartDateTime));
                Assert.Equal(250, Read.m_Criteria.m_iTopCount);
                Assert.Equal("offer", Read.m_Criteria.m_sSubject);
                // the encrypted fields are saved empty: the key table is a placeholder
                Assert.Equal("", Read.m_ConnSettings.m_sPassword);
                Assert.Equal("", Read.m_sEmailAddress);
            });
        }

        /// <summary>
        /// Register must open Settings on the General page. The handler fills an email and a code
        /// and queues the Register click, which must end in a refusal box while the form stays
        /// free. bTried keeps the handler from trying again if Settings is shown a second time.
        /// </summary>
        [Fact]
        public void Register_OpensTheGeneralPage_AndTheLicenceCheckRefusesTheCode()
        {
            string sDir = NewDataDir();
            ClosedBoxes.Clear();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                int iPages = 0;
                bool bTried = false;
                OnModal = Box =>
                {
                    if (Box is SettingsDlg && !bTried)
                    {
                        bTried = true;
                        TabControl Tabs = Get<TabControl>(Box, "tabctrlMain");
                        // The page count is recorded only when General is the selected tab, else
                        // -1, so the assert of 1 proves both that General is selected and that it
                        // is the only page.
                        iPages = (Tabs.SelectedTab == Get<TabPage>(Box, "pgGeneral")) ? Tabs.TabPages.Count : -1;
                        Get<TextBox>(Box, "txtRegEmail").Text = "buyer@example.test";
                        Get<TextBox>(Box, "txtAC").Text = "abcd 1234";
                        // Queued with BeginInvoke rather than called inline, so the click runs
                        // from the dialog's own message loop after OnModal returns; a LicenseDlg
                        // it opens is then accepted with OK.
                        Box.BeginInvoke(new MethodInvoker(() => Call(Box, "btnRegister_Click", null, EventArgs.Empty)));
                    }
                    else if (Box is LicenseDlg)
                        Box.DialogResult = DialogResult.OK;
                    else
                        Box.Close();
                };
                Call(Main, "menuRegister_Click", null, EventArgs.Empty);

                Assert.Equal(1, iPages);
                // One recorded box text must hold the refusal, showing the code was checked and
                // rejected.
                Assert.Contains(ClosedBoxes, s => s.Contains("The activation code is incorrect"));
                // After the refusal the feature set stays free and no activation code is kept.
                Assert.True(Main.m_FSet.IsFree);
                Assert.True(string.IsNullOrEmpty(Main.m_Settings.m_sAC));
                Main.Dispose();
            });
        }

        /// <summary>
        /// Runs a query on two test servers, then calls the mailing step with an analysis of those
        /// results. The one mail must carry 5 attachments. Their names share a stem of 8, 6 and 5
        /// digits joined by hyphens, followed by .PDF, -IP.CSV, -DNS.CSV, -BC.PDF and -OM.PDF.
        /// </summary>
        [Fact]
        public void MyIPsReports_AreMailedWithTheReportAndCSVFiles()
        {
            string sDir = NewDataDir();
            TakeMails();
            RunGui(() =>
            {
                frmMain Main = StartWithQueriedIPs(sDir, "1bl-a.test", "1nolist.test");
                Main.m_Settings.m_sEmailAddress = "me@example.test";
                // With this flag off, the test expects a single mail, the one addressed to
                // m_sEmailAddress.
                Main.m_Settings.m_bAutoEmailMIPReportsToCMS = false;

                // what BCQuery_Done calls in the PRO edition
                AnalyzeQueries Prognosis = new AnalyzeQueries(Main.m_ServerInfoCollection);
                Prognosis.Analyze();
                Call(Main, "EmailRpt_MIPReports", Prognosis);
                Main.Dispose();
            });

            string sMail = TakeMails().Single();
            Assert.Contains("To: me@example.test", sMail);
            Assert.Contains("Subject: BL-Monitor Report for query started on", sMail);
            Assert.Equal(5, CountAttachments(sMail));
            foreach (string sEnd in new[] { ".PDF", "-IP.CSV", "-DNS.CSV", "-BC.PDF", "-OM.PDF" })
                Assert.Matches("\\d{8}-\\d{6}-\\d{5}" + Regex.Escape(sEnd), sMail);
            // No file matching *-BC.PDF may be left in the temp folder once the mail has been
            // sent.
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "*-BC.PDF"));
        }

        /// <summary>
        /// Runs the program from command-line switches with an IP file and a mail address. The mail
        /// must quote the /IPSRC: switch and carry one attachment. No BLMonitor.ERR file may appear
        /// in the data directory.
        /// </summary>
        [Fact]
        public void MailToRun_MailsTheReport()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1bl-a.test");
            string sIPFile = Path.Combine(sDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1" });
            TakeMails();

            RunMain(sDir, "/IPSRC:" + sIPFile, "/MAILTO:me@example.test");

            string sMail = TakeMails().Single();
            Assert.Contains("To: me@example.test", sMail);
            Assert.Contains("/IPSRC:", sMail);
            Assert.Equal(1, CountAttachments(sMail));
            Assert.False(File.Exists(Path.Combine(sDir, "BLMonitor.ERR")));
        }

        /// <summary>
        /// Copies the executable into the data directory and points IEXPLORE_LOG at a log file. It
        /// also puts a directory three levels above the test binaries first on PATH, so the browser
        /// each Help item starts is looked up there. Each launch must add its URL as a log line.
        /// </summary>
        [Fact]
        public void HelpMenu_OpensEachPageInTheBrowser_AndAboutNamesTheVersion()
        {
            string sDir = NewDataDir();
            string sBin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(sBin, "BLMonitor.exe"), Path.Combine(sDir, "BLMonitor.exe"));
            string sLog = Path.Combine(sDir, "browser.log");
            Environment.SetEnvironmentVariable("IEXPLORE_LOG", sLog);
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(sBin, "..", "..", "..")) + ":" + Environment.GetEnvironmentVariable("PATH"));
            string[] sAbout = null;
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                foreach (string sItem in new[] { "HelpHowTo", "HelpHome", "HelpSupport", "HelpCheckForUpdates",
                    "HelpSubmitComments", "HelpLicense", "HelpViewSponsors", "Upgrade" })
                {
                    Call(Main, "menu" + sItem + "_Click", null, EventArgs.Empty);
                }
                // Eight menu items must give eight log lines; WaitFor polls until all of them are
                // written.
                Assert.True(WaitFor(() => File.Exists(sLog) && File.ReadAllLines(sLog).Length == 8));

                // Captures the product and version labels before closing the About box, since the
                // box is modal.
                OnModal = Box => { sAbout = new[] { Get<Label>(Box, "lblProduct").Text, Get<Label>(Box, "lblVersion").Text }; Box.Close(); };
                Call(Main, "menuHelpAbout_Click", null, EventArgs.Empty);
                Main.Dispose();
            });

            // the browsers start side by side, so the order of the lines may differ
            Assert.Equal(new[] { FeatureSet.BLM_HOWTO_URL, FeatureSet.BLM_HOME_URL, FeatureSet.BLM_SUPPORTPRO_URL,
                string.Format(FeatureSet.BLM_UPDATES_URLTPL, "3.0.0"), FeatureSet.BLM_COMMENTS_URL, FeatureSet.BLM_LICENSE_URL,
                FeatureSet.BLM_SPONSORS_URL, FeatureSet.BLM_UPGRADE_URL }.OrderBy(s => s), File.ReadAllLines(sLog).OrderBy(s => s));
            // The About box must show the form's title constant and version 3.0.0, the same
            // version used in the updates URL template above.
            Assert.Equal(new[] { frmMain.BLM_TITLE, "Version 3.0.0" }, sAbout);
        }

        /// <summary>
        /// With DefBLM.htm in the data directory, the sponsor browser must start on that file's
        /// URL. With nothing listening, the usage post must give up within 5 seconds. Closing the
        /// form must then send a POST to BLMRunStat.asp carrying op and cl query values.
        /// </summary>
        [Fact]
        public void SponsorPanel_ShowsTheDefaultPage_AndClosingPostsTheUsageLine()
        {
            string sDir = NewDataDir();
            File.WriteAllText(Path.Combine(sDir, "DefBLM.htm"), "<html>sponsor</html>");
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                string sUrl = Get<CMS.Controls.WebBrowserEx>(Main, "webMyIPs").Url;
                Assert.StartsWith("file://", sUrl);
                Assert.EndsWith("DefBLM.htm", sUrl);

                // the site can't be reached: the post gives up at once
                Stopwatch Watch = Stopwatch.StartNew();
                Main.WebPostAdWdwDurationInfo();
                Assert.True(Watch.ElapsedMilliseconds < 5000);

                using (HttpListener Site = new HttpListener())
                {
                    Site.Prefixes.Add("http://+:80/BLM/a/");
                    Site.Start();
                    // The receive is started before Close, so the request sent while the form
                    // closes is not missed.
                    var Request = Site.GetContextAsync();
                    Main.Close();
                    Assert.True(Request.Wait(10000));
                    Assert.Equal("POST", Request.Result.Request.HttpMethod);
                    Assert.Equal("/BLM/a/BLMRunStat.asp", Request.Result.Request.Url.AbsolutePath);
                    Assert.NotNull(Request.Result.Request.QueryString["op"]);
                    Assert.NotNull(Request.Result.Request.QueryString["cl"]);
                    // Closing the response answers the form's request before the listener is
                    // disposed.
                    Request.Result.Response.Close();
                }
            });
        }
    }
}
