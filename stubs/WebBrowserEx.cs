// Stand-in for the embedded Internet Explorer control (AxSHDocVw) and its wrapper
// CMS.Controls.WebBrowserEx, which can't be had here. It is a plain panel that shows the address
// it was sent to, and raises NavigateError when a file:// page does not exist.
using System;
using System.IO;
using System.Windows.Forms;

namespace AxSHDocVw
{
    /// <summary>
    /// The real event class also has pDisp, frame and cancel fields.
    /// </summary>
    public class DWebBrowserEvents2_NavigateErrorEvent
    {
        public object uRL;
        public object statusCode;

        public DWebBrowserEvents2_NavigateErrorEvent(object URL, object StatusCode)
        {
            uRL = URL;
            statusCode = StatusCode;
        }
    }

    public delegate void DWebBrowserEvents2_NavigateErrorEventHandler(object sender, DWebBrowserEvents2_NavigateErrorEvent e);
}

namespace CMS.Controls
{
    [Flags]
    public enum BrowserOptions
    {
        None = 0,
        Offline = 1,
        NoActiveXDownload = 2,
    }

    [Flags]
    public enum RefreshType
    {
        Normal = 0,
        CreateNewBrowserComponent = 1,
    }

    public class WebBrowserEx : Panel
    {
        private Label m_Address = new Label();
        private string m_sUrl = "";

        public bool AddressBar, Border3D, DisableBackSpace, DisableCtrlF, DisableCtrlN, DisableCtrlP;
        public bool EnableHtmlDocumentEventHandling, FlatScrollBar, FullScreen, Offline, OpenInNewWindow;
        public bool RegisterAsBrowser, RegisterAsDropTarget, ScrollBarsVisible, ShowWebsiteInDesigner;
        public bool Silent, TheaterMode, XPThemed;
        public BrowserOptions Options;

        public event AxSHDocVw.DWebBrowserEvents2_NavigateErrorEventHandler NavigateError;

        public WebBrowserEx()
        {
            m_Address.Dock = DockStyle.Fill;
            Controls.Add(m_Address);
        }

        public string Url
        {
            get { return m_sUrl; }
            set { Navigate(value); }
        }

        public void Navigate(string sUrl)
        {
            m_sUrl = sUrl;
            m_Address.Text = sUrl;
            Uri Address;
            // The real control raises NavigateError for any failed navigation; this stub raises it
            // only for a missing local file, and always with 404.
            if (NavigateError != null && Uri.TryCreate(sUrl, UriKind.Absolute, out Address) &&
                Address.IsFile && !File.Exists(Address.LocalPath))
            {
                NavigateError(this, new AxSHDocVw.DWebBrowserEvents2_NavigateErrorEvent(sUrl, 404));
            }
        }

        public void Refresh(RefreshType Type)
        {
            Navigate(m_sUrl);
        }

        // nothing loads in the background
        public void Stop()
        {
        }
    }
}
