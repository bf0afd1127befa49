using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DNSBLTracker;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BLMonitor.Tests
{
    /// <summary>
    /// Starts the program's main form as Main does, on a GUI thread of its own, in a fresh data
    /// folder; closes every modal box that opens (recording its caption) so no test waits on one.
    /// </summary>
    public static class ProgramHelper
    {
        public static List<string> ClosedBoxes = new List<string>();
        // when set, takes each modal box in place of the closer (and must close it)
        public static Action<Form> OnModal;

        public static string NewDataDir()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "blm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            return sDir;
        }

        // a BLMonitor.XML naming the DNSBL servers, each "1name" (checked) or "0name"
        public static void WriteConfig(string sDir, params string[] sServerArr)
        {
            string sServers = string.Concat(sServerArr.Select(s =>
                string.Format("<server name=\"{0}\" checked=\"{1}\" />", s.Substring(1), s[0])));
            File.WriteAllText(Path.Combine(sDir, "BLMonitor.XML"),
                "<Praetor xmlns=\"http://tempuri.org/BLMonitor.xsd\"><DNSBL>" + sServers + "</DNSBL></Praetor>");
        }

        // runs Body on a new STA thread with the modal-box closer running
        public static void RunGui(Action Body)
        {
            Exception Error = null;
            Thread Gui = new Thread(() =>
            {
                var Closer = new System.Windows.Forms.Timer { Interval = 200 };
                Closer.Tick += delegate
                {
                    // the topmost modal box only: a box may open another
                    Form Box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    if (Box != null)
                    {
                        FieldInfo Msg = Box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                        ClosedBoxes.Add(Msg != null ? Box.Text + ": " + Msg.GetValue(Box) : Box.Text);
                        if (OnModal != null) OnModal(Box); else Box.Close();
                    }
                };
                Closer.Start();
                try { Body(); }
                catch (Exception E) { Error = E; }
                finally { Closer.Stop(); OnModal = null; }
            });
            Gui.SetApartmentState(ApartmentState.STA);
            Gui.Start();
            Gui.Join();
            if (Error != null)
                throw new Exception("on the GUI thread: " + Error.Message, Error);
        }

        // frmMain as Main makes it: command line parsed, started in the data folder, shown
        public static frmMain StartMainForm(string sDir, params string[] sArgArr)
        {
            Directory.SetCurrentDirectory(sDir);
            frmMain.g_CmdLineArgs = new BLMCmdLineArgs(sArgArr);
            frmMain.g_CmdLineArgs.Parse();
            frmMain.g_sDirFromCmdLine = "";
            frmMain Main = new frmMain();
            Main.Show();
            Pump(300);
            return Main;
        }

        // started with these DNSBL servers, 192.0.2.1 to .3 loaded and queried
        public static frmMain StartWithQueriedIPs(string sDir, params string[] sServerArr)
        {
            WriteConfig(sDir, sServerArr);
            string sIPFile = Path.Combine(sDir, "ips.txt");
            File.WriteAllLines(sIPFile, new[] { "192.0.2.1", "192.0.2.2", "192.0.2.3" });
            frmMain Main = StartMainForm(sDir);
            Main.ReadIPFile(sIPFile);
            Main.StartMIP();
            Xunit.Assert.True(WaitFor(() => Main.m_QryStats.m_bCompleted));
            return Main;
        }

        // runs the program's Main with these directives, started in sCurrentDir
        public static void RunMain(string sCurrentDir, params string[] sArgArr)
        {
            Directory.SetCurrentDirectory(sCurrentDir);
            frmMain.g_sDirFromCmdLine = "";
            RunGui(() => typeof(frmMain).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { sArgArr }));
        }

        // handles the form's messages until Done is true (or the time runs out)
        public static bool WaitFor(Func<bool> Done, int iTimeoutMs = 20000)
        {
            DateTime dtEnd = DateTime.Now.AddMilliseconds(iTimeoutMs);
            while (!Done())
            {
                if (DateTime.Now > dtEnd) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static void Pump(int iMs)
        {
            WaitFor(() => false, iMs);
        }

        public static T Get<T>(object Obj, string sName)
        {
            FieldInfo Fi = Obj.GetType().GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return (T)Fi.GetValue(Obj);
        }

        public static object Call(object Obj, string sName, params object[] Args)
        {
            MethodInfo Mi = Obj.GetType().GetMethod(sName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            return Mi.Invoke(Obj, Args);
        }

        public static string StatusText(frmMain Main)
        {
            return Get<StatusBar>(Main, "stsBar").Panels[0].Text;
        }
    }
}
