/*
 * Checks everyday job paths: a paused and resumed timing, a server added after IPs are loaded, a
 * SQL server changed in Settings, a description holding a comma, and date ranges read back on the
 * criteria page. The GUI tests start the main form on a fresh data directory inside RunGui. They
 * call handlers by name with Call and reach controls by name with Get. The settings-file test uses
 * BLMSettings alone, without a form.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DNSBLTracker;
using Xunit;
using static BLMonitor.Tests.ProgramHelper;

namespace BLMonitor.Tests
{
    /// <summary>
    /// Slips that gave wrong results in a plain use of a job.
    /// </summary>
    public class SlipTests
    {
        /// <summary>
        /// Each part sleeps 1.1 s, so the whole pass takes about 2.2 s, which rounding or
        /// truncating turns into 2. A duration that kept only the part after the resume would read
        /// about 1 s, so the assert of 2 needs both parts summed, shown as 0m 2s.
        /// </summary>
        [Fact]
        public void PausedAndResumedPass_ReportsBothPartsDuration()
        {
            // as frmMain does for My Mail Servers: Start, cancelled by Settings (Pause), Start
            // again on OK, Stop when done
            QueryStats Stats = new QueryStats();
            Stats.Start();
            Thread.Sleep(1100);
            Stats.Pause();
            Stats.Start();
            Thread.Sleep(1100);
            Stats.Stop(2);

            Assert.Equal(2, Stats.m_lDuration);
            Assert.Equal("0m 2s", Stats.m_sDuration);
        }

        /// <summary>
        /// Loads two IPs, then adds a server, renames its new row and runs a query. The new server
        /// at index 1 must find one listing, for the entry at index 1. It must also name the fourth
        /// column of the IP list.
        /// </summary>
        [Fact]
        public void ServerAddedAfterIPsAreLoaded_GetsItsResultsInTheNextQuery()
        {
            string sDir = NewDataDir();
            WriteConfig(sDir, "1bl-a.test");
            string sIPFile = Path.Combine(sDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1", "192.0.2.2" });
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Main.ReadIPFile(sIPFile);
                ClosedBoxes.Clear();

                // DNSBL > Add, then the new row renamed in place
                Call(Main, "menuDNSBLAdd_Click", null, EventArgs.Empty);
                Call(Main, "lvwServers_AfterLabelEdit", null, new LabelEditEventArgs(1, "bl-b.test"));
                Get<ListView>(Main, "lvwServers").Items[1].Text = "bl-b.test";  // as the list view does after the edit
                Main.StartMIP();
                Assert.True(WaitFor(() => Main.m_QryStats.m_bCompleted));

                // Only an Alerts box may have been closed, so any other message box during the add
                // or the query fails the test.
                Assert.DoesNotContain(ClosedBoxes, s => s != "Alerts");
                ServerInfo NewServer = Main.m_ServerInfoCollection[1];
                Assert.Equal("bl-b.test", NewServer.m_sServer);
                Assert.Equal(1, NewServer.m_lFoundCount);
                Assert.True(NewServer.m_IPInfoColl[1].IsBlacklisted);
                Assert.Equal("bl-b.test", Get<ListView>(Main, "lvwIPs").Columns[3].Text);
                Main.Dispose();
            });
        }

        /// <summary>
        /// After OK in Settings, the form's SQL connection must already carry the new server name,
        /// without a restart.
        /// </summary>
        [Fact]
        public void SqlConnectionChangedInSettings_IsUsedAtOnce()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                // File > Settings, SQL connection page: a new server name, then OK
                OnModal = Box =>
                {
                    if (Box is SettingsDlg)
                    {
                        Get<TextBox>(Box, "txtServerName").Text = "127.0.0.1,14330";
                        Call(Box, "btnOK_Click", null, EventArgs.Empty);
                        Box.DialogResult = DialogResult.OK;
                    }
                    else Box.Close();
                };
                Call(Main, "menuFileSettings_Click", null, EventArgs.Empty);

                // The connection is read by field name from the form, the same object the form
                // itself uses for queries.
                var Conn = Get<System.Data.SqlClient.SqlConnection>(Main, "m_scnPraetorLog");
                Assert.Contains("Server=127.0.0.1,14330;", Conn.ConnectionString);
                Main.Dispose();
            });
        }

        /// <summary>
        /// Writes a config holding one mail server whose description contains a comma, then reads
        /// it into a new settings object. Exactly one server must come back, with the description
        /// whole and the IP in its own field.
        /// </summary>
        [Fact]
        public void MailServerWhoseDescriptionHoldsACommas_SurvivesWriteAndRead()
        {
            string sPath = Path.Combine(NewDataDir(), "BLMonitor.XML");
            BLMSettings Settings = new BLMSettings();
            Settings.m_DNSBLArr = new[] { "1bl-a.test" };
            Settings.m_MailSvrColl.Add("mx1", "192.0.2.25", "Main, backup", true);
            Assert.True(Settings.WriteConfig(sPath));

            BLMSettings Read = new BLMSettings();
            Read.ReadConfig(sPath);

            Assert.Single(Read.m_MailSvrColl);
            Assert.Equal("Main, backup", Read.m_MailSvrColl[0].m_sDesc);
            Assert.Equal("192.0.2.25", Read.m_MailSvrColl[0].m_sIP);
        }

        /// <summary>
        /// Under en-GB, 5 March 2026 is written day first, as 05/03/2026. The saved custom range
        /// must read back as 5 and 20 March, not as 3 May or an invalid month 20.
        /// </summary>
        [Fact]
        public void SavedCustomRange_ComesBackAsSavedUnderADayFirstCulture()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
                frmMain Main = StartMainForm(sDir);
                SettingsDlg Dlg = new SettingsDlg(Main, ref Main.m_Settings, 255, SettingsDlg.TPAGE_SQLCRITERIA);
                // Execute_Load is called directly, since the dialog is never shown and its Load
                // event would not run.
                Dlg.Execute_Load(null, EventArgs.Empty);
                Get<RadioButton>(Dlg, "rbCustom").Checked = true;
                Get<DateTimePicker>(Dlg, "dtStart").Value = new DateTime(2026, 3, 5);
                Get<DateTimePicker>(Dlg, "dtEnd").Value = new DateTime(2026, 3, 20);
                // The criteria page's own OK handler writes the picked dates into the settings
                // that the second dialog reads.
                Call(Dlg, "pgSQLCriteria_btnOK_Click", null, EventArgs.Empty);
                Dlg.Dispose();

                Dlg = new SettingsDlg(Main, ref Main.m_Settings, 255, SettingsDlg.TPAGE_SQLCRITERIA);
                Dlg.Execute_Load(null, EventArgs.Empty);
                Assert.True(Get<RadioButton>(Dlg, "rbCustom").Checked);
                Assert.Equal(new DateTime(2026, 3, 5), Get<DateTimePicker>(Dlg, "dtStart").Value.Date);
                Assert.Equal(new DateTime(2026, 3, 20), Get<DateTimePicker>(Dlg, "dtEnd").Value.Date);
                Dlg.Dispose();
                Main.Dispose();
            });
        }

        /// <summary>
        /// A TODAY shortcut stored with stale dates must show today in both pickers, so the
        /// shortcut wins over the saved date strings.
        /// </summary>
        [Fact]
        public void SavedTodayRange_ComesBackAsTodayOnTheCriteriaPage()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Main.m_Settings.m_Criteria.m_sDateRangeShortcut = "TODAY";
                Main.m_Settings.m_Criteria.m_sStartDateTime = "01/02/2020 00:00:00";
                Main.m_Settings.m_Criteria.m_sEndDateTime = "01/03/2020 23:59:59";

                SettingsDlg Dlg = new SettingsDlg(Main, ref Main.m_Settings, 255, SettingsDlg.TPAGE_SQLCRITERIA);
                Dlg.Execute_Load(null, EventArgs.Empty);

                Assert.True(Get<RadioButton>(Dlg, "rbToday").Checked);
                Assert.Equal(DateTime.Today, Get<DateTimePicker>(Dlg, "dtStart").Value.Date);
                Assert.Equal(DateTime.Today, Get<DateTimePicker>(Dlg, "dtEnd").Value.Date);
                Dlg.Dispose();
                Main.Dispose();
            });
        }
    }
}
