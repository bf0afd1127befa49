using System;
using System.Drawing;
using System.Windows.Forms;

namespace CMS.Controls
{
    /// <summary>
    /// A details list view that carries a document name and title for
    /// printing, can keep a time-stamped log, and names the export and
    /// print-preview formats its users pick from.
    /// </summary>
    public class PrintableListView : ListView
    {
        public class ExportType
        {
            public const int BLM_NONE_TMP = -1;
            public const int BLM_HTML = 5;
            public const int BLM_PDF = 6;
            public const int BLM_RTF = 7;
            public const int BLM_XLS = 8;
        }

        public class PrintPrevFmt
        {
            public const int PPF_MY_IPS = 1;
            public const int PPF_MY_MAILSERVERS = 2;
        }

        private string m_sDocName = "";
        private string m_sTitle = "";
        private bool m_bFitToPage = false;
        // the most rows kept by AddTSText; 0 keeps all
        private int m_iLimit = 0;

        public string DocName
        {
            get { return m_sDocName; }
            set { m_sDocName = value; }
        }

        public string Title
        {
            get { return m_sTitle; }
            set { m_sTitle = value; }
        }

        public bool FitToPage
        {
            get { return m_bFitToPage; }
            set { m_bFitToPage = value; }
        }

        public void SetLimit(int iLimit)
        {
            m_iLimit = iLimit;
        }

        public void UpdateItem(int iIndex)
        {
            if (iIndex >= 0 && iIndex < Items.Count)
            {
                RedrawItems(iIndex, iIndex, false);
            }
        }

        public ListViewItem AddTSText(string sText)
        {
            return AddTSText(sText, ForeColor);
        }

        // adds a row: the time stamp, then the text; the oldest rows go once
        // the limit is passed
        public ListViewItem AddTSText(string sText, Color TextColor)
        {
            ListViewItem Item = new ListViewItem(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"));
            Item.UseItemStyleForSubItems = false;
            Item.SubItems.Add(sText).ForeColor = TextColor;
            Items.Add(Item);
            while (m_iLimit > 0 && Items.Count > m_iLimit)
            {
                Items.RemoveAt(0);
            }
            Item.EnsureVisible();
            return Item;
        }
    }
}
