using System;
using System.Runtime.InteropServices;

namespace CMS.Utils
{
    public class WindowsHelper
    {
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string sClassName, string sWindowName);
        [DllImport("user32.dll")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        // Brings the top-level window with this title to the front; false
        // when there is none (or no window manager API to ask)
        public static bool
            ActivateWindow(string sTitle)
        {
            try
            {
                IntPtr hWnd = FindWindow(null, sTitle);
                return (hWnd != IntPtr.Zero) && SetForegroundWindow(hWnd);
            }
            catch
            {
                return false;
            }
        }
    }
}
