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
        [Fact]
        public void IPsFromThePraetorLog_FillTheList_AndTheConnectionTestSucceeds()
        {
            string sDir = NewDataDir();
            string sCsv = Path.Combine(sDir, "praetor.csv");
            File.WriteAllLines(sCsv, new[] { "192.0.2.1,12", "192.0.2.2,3" });
            TcpListener Free = new TcpListener(IPAddress.Loopback, 0);
            Free.Start();
            int iPort = ((IPEndPoint)Free.LocalEndpoint).Port;
            Free.Stop();
            Process Server = Process.Start(new ProcessStartInfo("mono",
                string.Format("\"{0}\" {1} \"{2}\"", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SqlServerStandIn.exe"), iPort, sCsv))
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                Server.StandardOutput.ReadLine();  // listening
                ClosedBoxes.Clear();
                RunGui(() =>
                {
                    frmMain Main = StartMainForm(sDir);
                    ConnectionSettings Conn = Main.m_Settings.m_ConnSettings;
                    Conn.m_iAuthType = ConnectionSettings.AUTHTYP_SQLSERVER;
                    Conn.m_sServerName = "127.0.0.1," + iPort;
                    Conn.m_sUsername = "blm";
                    Conn.m_sPassword = "secret";
                    Conn.m_sConnectionString = SettingsDlg.GenerateConnectionString(Conn);
                    Main.InitializeConnection();

                    Main.QueryIPsFromSql(new CriteriaData());

                    ListView lvwIPs = Get<ListView>(Main, "lvwIPs");
                    Assert.Equal(new[] { "192.0.2.1", "192.0.2.2" }, lvwIPs.Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
                    Assert.Equal("2 IP addresses obtained.", StatusText(Main));

                    // Settings > SQL connection > Test connection
                    SettingsDlg Dlg = new SettingsDlg(Main, ref Main.m_Settings, 255, SettingsDlg.TPAGE_SQLCONNECTION);
                    Dlg.Execute_Load(null, EventArgs.Empty);
                    Call(Dlg, "btnTestConnection_Click", null, EventArgs.Empty);
                    Dlg.Dispose();
                    Main.Dispose();
                });
                Assert.Contains(ClosedBoxes, s => s.StartsWith("Connection Test: Successful connection made.") && s.Contains("Server Version: 14.00"));
            }
            finally
            {
                Server.Kill();
            }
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
                        Focused = Box.ActiveControl as TextBox;
                        txtUsername.Text = "blm";
                        Get<Button>(Box, "btnOK").PerformClick();
                    }
                    else Box.Close();
                };
                // File > Load IP list from Praetor > Connection...
                LoadIPsFromSqlDlg LoadDlg = new LoadIPsFromSqlDlg(Main);
                Call(LoadDlg, "btnConnection_Click", null, EventArgs.Empty);

                Assert.Equal("txtUsername", Focused.Name);
                BLMSettings Read = new BLMSettings();
                Read.ReadConfig(Path.Combine(sDir, "BLMonitor.XML"));
                Assert.Equal(ConnectionSettings.AUTHTYP_SQLSERVER, Read.m_ConnSettings.m_iAuthType);
                Assert.Equal("blm", Read.m_ConnSettings.m_sUsername);
                LoadDlg.Dispose();
                Main.Dispose();
            });
        }
    }
}
