/*
 * Checks how the main form reads IP addresses from an event table, served over TCP by a helper
 * process on a loopback port. It also checks how the settings dialog's SQL connection page keeps
 * and saves what the user enters. StartSqlServer launches that process from a CSV each test
 * writes, and the tests that start it kill it in a finally block. The other tests need no server.
 * They drive the load dialog and the connection page, answering modal boxes through OnModal, or
 * through simulated mouse messages where the order of press, warning and release matters.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using DNSBLTracker;
using Xunit;
using static BLMonitor.Tests.ProgramHelper;

namespace BLMonitor.Tests
{
    public class PraetorLogTests
    {
        // the SQL Server stand-in on a free loopback port, answering from this tblEvent CSV
        static Process StartSqlServer(string sCsv, out int iPort)
        {
            // Port 0 lets the operating system pick a free port; the listener is stopped at once
            // so the child process can bind that port itself.
            TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            iPort = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            // The helper runs under mono with the port and the CSV path as arguments; its output
            // is redirected so its first line can be read.
            Process Server = Process.Start(new ProcessStartInfo("mono",
                string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServerStandIn.exe"), iPort, sCsv))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the process prints its first line, so no test connects before it
            // listens.
            Server.StandardOutput.ReadLine();  // listening
            return Server;
        }

        /// <summary>
        /// Header row of every CSV the helper serves; each event row follows this column order.
        /// </summary>
        const string EVENT_COLUMNS = "fld_EventDateOnly,fld_EventDirection,fldEventSource,fldEvent,fldEventRuleDesc,fldEventSubject,fld_EventCIP";

        [Fact]
        public void IPsFromThePraetorLog_FillTheList_AndTheConnectionTestSucceeds()
        {
            string sDir = NewDataDir();
            // tblEvent: .3 once, .2 twice, .1 three times (rule and source in other cases); then,
            // three times each, events left out by the date range, the direction, the source,
            // the event and the rule
            string sCsv = Path.Combine(sDir, "tblEvent.csv");
            // The first six rows pass every filter while varying case, event and subject, so
            // source and rule are expected to match without regard to case. The rule "relay"
            // matches as part of the rule text. Each of the last six rows breaks one filter:
            // before the range, after it, direction 1, source SMTPSVC, event DELETE, and rule
            // "Blocked sender".
            string[] sEventArr = {
                "2026-12-05,0,PRXPSINK,RTNTOSENDER,Relay denied,hi,192.0.2.3",
                "2026-12-04,0,PRXPSINK,ACCEPT,Relay denied,hello,192.0.2.2",
                "2026-12-03,0,PRXPSINK,REJECT-RELAY,Relay denied,hello,192.0.2.1",
                "2026-12-05,0,PRXPSINK,QUARANTINE,RELAY DENIED,offer,192.0.2.1",
                "2026-12-06,0,PRXPSINK,REDIRECT,relay denied,hi,192.0.2.2",
                "2026-12-07,0,prxpsink,REJECT,Relay denied,hi,192.0.2.1",
                "2026-11-30,0,PRXPSINK,ACCEPT,Relay denied,hi,192.0.2.9",
                "2026-12-08,0,PRXPSINK,ACCEPT,Relay denied,hi,192.0.2.9",
                "2026-12-04,1,PRXPSINK,ACCEPT,Relay denied,hi,192.0.2.8",
                "2026-12-04,0,SMTPSVC,ACCEPT,Relay denied,hi,192.0.2.7",
                "2026-12-04,0,PRXPSINK,DELETE,Relay denied,hi,192.0.2.6",
                "2026-12-04,0,PRXPSINK,ACCEPT,Blocked sender,hi,192.0.2.5" };
            // The last six rows are written twice more, giving 12 + 6 + 6 = 24 event rows; each
            // excluded address then appears three times, tying .1, and .9, with two rows per copy,
            // appears six times, so any filter letting them through would change the top two.
            File.WriteAllLines(sCsv, new[] { EVENT_COLUMNS }.Concat(sEventArr.Concat(sEventArr.Skip(6)).Concat(sEventArr.Skip(6))));
            int iPort;
            Process Server = StartSqlServer(sCsv, out iPort);
            try
            {
                ClosedBoxes.Clear();
                RunGui(() =>
                {
                    frmMain Main = StartMainForm(sDir);
                    ConnectionSettings Conn = Main.m_Settings.m_ConnSettings;
                    Conn.m_iAuthType = ConnectionSettings.AUTHTYP_SQLSERVER;
                    // The comma form of the server name carries the helper's port.
                    Conn.m_sServerName = "127.0.0.1," + iPort;
                    Conn.m_sUsername = "blm";
                    Conn.m_sPassword = "secret";
                    // The connection string is built from these fields and applied by
                    // InitializeConnection before any query runs.
                    Conn.m_sConnectionString = SettingsDlg.GenerateConnectionString(Conn);
                    Main.InitializeConnection();

                    // File > Load IP list from Praetor: 1 to 7 December, rule "relay", limit 2
                    CriteriaData Criteria = new CriteriaData();
                    // Criteria dates are strings in month/day/year order with a time of day,
                    // spanning the first to the seventh day of the month.
                    Criteria.m_sStartDateTime = "12/01/2026 00:00:00";
                    Criteria.m_sEndDateTime = "12/07/2026 23:59:59";
                    Criteria.m_sRuleDesc = "relay";
                    Criteria.m_iTopCount = 2;
                    // Of the matching rows in range, .1 has 3, .2 has 2 and .3 has 1; with a limit
                    // of 2 the list holds .1 then .2, most frequent first.
                    Main.QueryIPsFromSql(Criteria);

                    ListView lvwIPs = Get<ListView>(Main, "lvwIPs");
                    Assert.Equal(new[] { "192.0.2.1", "192.0.2.2" }, lvwIPs.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                    Assert.Equal("2 IP addresses obtained.", StatusText(Main));

                    // Settings > SQL connection > Test connection
                    SettingsDlg Dlg = new SettingsDlg(Main, ref Main.m_Settings, 255, SettingsDlg.TPAGE_SQLCONNECTION);
                    Dlg.Execute_Load(null, EventArgs.Empty);
                    // Each test opens a result box; the closer records its caption and message,
                    // which the asserts after RunGui read.
                    Call(Dlg, "btnTestConnection_Click", null, EventArgs.Empty);
                    // and with the string edited by hand into a form that is not a connection string
                    Get<TextBox>(Dlg, "txtConnectionString").Text = "Server=127.0.0.1," + iPort + "; Bogus";
                    Call(Dlg, "btnTestConnection_Click", null, EventArgs.Empty);
                    Dlg.Dispose();
                    Main.Dispose();
                });
                Assert.Contains(ClosedBoxes, s => s.StartsWith("Connection Test: Successful connection made.") && s.Contains("Server Version: 14.00"));
                Assert.Contains(ClosedBoxes, s => s.StartsWith("Connection Test: Connection failure."));
            }
            finally
            {
                // Killed in finally so the helper does not keep running, and holding its port,
                // when an assert fails.
                Server.Kill();
            }
        }

        [Fact]
        public void SqlRun_QueriesTheIPsOfThePraetorLogWithTheSavedCriteria()
        {
            string sDir = NewDataDir();
            string sCsv = Path.Combine(sDir, "tblEvent.csv");
            File.WriteAllLines(sCsv, new[] { EVENT_COLUMNS,
                "2026-12-03,0,PRXPSINK,ACCEPT,Relay denied,hi,192.0.2.1",
                "2026-12-04,0,PRXPSINK,REJECT,Relay denied,hi,192.0.2.2",
                "2026-11-03,0,PRXPSINK,REJECT,Relay denied,hi,192.0.2.3" });
            int iPort;
            Process Server = StartSqlServer(sCsv, out iPort);
            try
            {
                BLMSettings Settings = new BLMSettings();
                // The entry carries the same leading "1" as the names WriteConfig takes; the
                // report lists it as bl-a.test.
                Settings.m_DNSBLArr = new[] { "1bl-a.test" };
                Settings.m_ConnSettings.m_iAuthType = ConnectionSettings.AUTHTYP_SQLSERVER;
                Settings.m_ConnSettings.m_sServerName = "127.0.0.1," + iPort;
                Settings.m_ConnSettings.m_sUsername = "blm";
                Settings.m_Criteria.m_sStartDateTime = "12/01/2026 00:00:00";
                Settings.m_Criteria.m_sEndDateTime = "12/07/2026 23:59:59";
                // The program started below reads these settings from BLMonitor.XML in the data
                // folder.
                Assert.True(Settings.WriteConfig(Path.Combine(sDir, "BLMonitor.XML")));
                string sReport = Path.Combine(sDir, "report.html");
                ClosedBoxes.Clear();

                // Runs the program's Main as from the command line, with the SQL source and an
                // export file, so no form waits for the user.
                RunMain(sDir, "/IPSRC:SQL", "/EXPORT:" + sReport);

                Assert.Empty(ClosedBoxes);
                Assert.False(File.Exists(Path.Combine(sDir, "BLMonitor.ERR")));
                string sText = File.ReadAllText(sReport);
                // Of the three rows, the last falls outside the range, which leaves 2 IPs.
                Assert.Contains("@TotalIPs: 2", sText);
                Assert.Contains("bl-a.test | ", sText);
            }
            finally
            {
                Server.Kill();
            }
        }

        [Fact]
        public void LoadDialog_HoldsALimitSavedAboveTheEditionsLimitToIt()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                // The load dialog is expected to show this stored limit held at 500.
                Main.m_Settings.m_Criteria.m_iTopCount = 2000;  // saved by the PRO edition
                decimal dShown = 0;
                OnModal = Box =>
                {
                    // The value is read before the box is closed; any other box is just closed.
                    if (Box is LoadIPsFromSqlDlg) dShown = Get<NumericUpDown>(Box, "nudIPLimit").Value;
                    Box.Close();
                };
                Call(Main, "menuFileLoadIPFromSql_Click", null, EventArgs.Empty);
                Assert.Equal(500, dShown);
                Main.Dispose();
            });
        }

        [Fact]
        public void ConnectionPage_KeepsAStoredConnectionStringWithWindowsAuthentication()
        {
            string sDir = NewDataDir();
            // Trusted_Connection marks Windows authentication; OK must leave this string exactly
            // as stored rather than rebuild it.
            string sStored = "Server=127.0.0.1,14330; Database=PraetorLog; Trusted_Connection=True; Connect Timeout=5";
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                Main.m_Settings.m_ConnSettings.m_sConnectionString = sStored;
                OnModal = Box =>
                {
                    if (Box is SettingsDlg) Get<Button>(Box, "btnOK").PerformClick();
                    else Box.Close();
                };
                Call(Main, "menuFileSettings_Click", null, EventArgs.Empty);
                Assert.Equal(sStored, Main.m_Settings.m_ConnSettings.m_sConnectionString);
                Main.Dispose();
            });
        }

        [Fact]
        public void ConnectionPage_LetsFocusStayInUsername_AndSavesTheNameTypedOnOK()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                TextBox Focused = null;
                OnModal = Box =>
                {
                    if (Box is SettingsDlg)
                    {
                        Get<RadioButton>(Box, "rbSQLServerAuth").Checked = true;
                        Get<TextBox>(Box, "txtServerName").Text = "127.0.0.1,14330";
                        TextBox txtUsername = Get<TextBox>(Box, "txtUsername");
                        txtUsername.Focus();
                        // Read right after Focus, before the text changes and OK is pressed, so it
                        // shows where focus stayed.
                        Focused = Box.ActiveControl as TextBox;
                        txtUsername.Text = "blm";
                        Get<Button>(Box, "btnOK").PerformClick();
                    }
                    else Box.Close();
                };
                // File > Load IP list from Praetor > Connection...
                LoadIPsFromSqlDlg LoadDlg = new LoadIPsFromSqlDlg(Main);
                // The Connection button opens the settings dialog modally, where the handler above
                // answers it.
                Call(LoadDlg, "btnConnection_Click", null, EventArgs.Empty);

                Assert.Equal("txtUsername", Focused.Name);
                BLMSettings Read = new BLMSettings();
                // Reading the file back shows that OK saved the auth type and name to disk, not
                // only in memory.
                Read.ReadConfig(Path.Combine(sDir, "BLMonitor.XML"));
                Assert.Equal(ConnectionSettings.AUTHTYP_SQLSERVER, Read.m_ConnSettings.m_iAuthType);
                Assert.Equal("blm", Read.m_ConnSettings.m_sUsername);
                LoadDlg.Dispose();
                Main.Dispose();
            });
        }

        // a mouse button as Mono's X11 driver delivers it: to the control holding the mouse
        // capture, if one does, else to the control clicked
        static void Mouse(Control Dlg, Control Clicked, params int[] iMsgArr)
        {
            // Searches the control tree depth first for a control holding the mouse capture; the
            // clicked control is used only when none does.
            Func<Control, Control> Captor = null;
            Captor = c => c.Capture ? c : c.Controls.Cast<Control>().Select(Captor).FirstOrDefault(k => k != null);
            Control To = Captor(Dlg) ?? Clicked;
            // Each message goes straight to WndProc through reflection, with wParam 1 (left button
            // held) on a press and 0 otherwise, and lParam 0, the control's top left corner.
            foreach (int iMsg in iMsgArr)
                Call(To, "WndProc", Message.Create(To.Handle, iMsg, (IntPtr)(iMsg == WM_LBUTTONDOWN ? 1 : 0), IntPtr.Zero));
        }
        /// <summary>
        /// The Win32 message numbers for the left button going down and up.
        /// </summary>
        const int WM_LBUTTONDOWN = 0x0201, WM_LBUTTONUP = 0x0202;

        [Fact]
        public void ConnectionPage_AfterTheUsernameWarning_TakesTheClickedUsername_AndSavesItOnOK()
        {
            string sDir = NewDataDir();
            RunGui(() =>
            {
                frmMain Main = StartMainForm(sDir);
                ClosedBoxes.Clear();
                // Every box but the settings dialog is closed; the closer records each caption
                // before calling this handler, so the warning still lands in ClosedBoxes.
                OnModal = Box => { if (!(Box is SettingsDlg)) Box.Close(); };
                Control Active = null;
                // the user's steps in the open dialog, on a timer of their own, so the closer
                // answers the warning meanwhile
                var Steps = new System.Windows.Forms.Timer { Interval = 500 };
                // Runs inside the settings dialog's modal loop, entered by menuFileSettings_Click
                // below, and stops its timer first so the steps run once.
                Steps.Tick += delegate
                {
                    Steps.Stop();
                    Form Box = Application.OpenForms.OfType<SettingsDlg>().Single();
                    Get<TabControl>(Box, "tabctrlMain").SelectedTab = Get<TabPage>(Box, "pgSQLConnection");
                    Get<RadioButton>(Box, "rbSQLServerAuth").Checked = true;
                    Get<TextBox>(Box, "txtServerName").Focus();
                    Button btnOK = Get<Button>(Box, "btnOK");
                    // OK with no username: the warning opens on the press, and the release
                    // happens while it is open
                    Mouse(Box, btnOK, WM_LBUTTONDOWN);
                    // After the press on OK, Mouse routes the next press and release to any
                    // control still holding the capture, and only otherwise to txtUsername; the
                    // assert on Active shows which got them.
                    TextBox txtUsername = Get<TextBox>(Box, "txtUsername");
                    Mouse(Box, txtUsername, WM_LBUTTONDOWN, WM_LBUTTONUP);
                    // Taken before the name is typed, so it shows where the click put focus.
                    Active = Box.ActiveControl;
                    txtUsername.Text = "blm";
                    Mouse(Box, btnOK, WM_LBUTTONDOWN, WM_LBUTTONUP);
                    // Closes the dialog if the second OK did not, so menuFileSettings_Click
                    // returns and the asserts report the failure instead of the test hanging.
                    if (Box.DialogResult == DialogResult.None) Box.Close();
                };
                Steps.Start();
                // File > Settings...
                Call(Main, "menuFileSettings_Click", null, EventArgs.Empty);
                OnModal = null;
                Main.Close();

                // Exactly one warning: the second OK, made with a username, must not raise it
                // again.
                Assert.Single(ClosedBoxes, s => s.Contains("You must specify a username and password"));
                Assert.Equal("txtUsername", Active.Name);
                BLMSettings Read = new BLMSettings();
                Read.ReadConfig(Path.Combine(sDir, "BLMonitor.XML"));
                Assert.Equal("blm", Read.m_ConnSettings.m_sUsername);
            });
        }
    }
}
