// Stand-in for the Crystal Reports engine and viewer, which can't be had here. A report renders
// as plain text: its name, each parameter value, and every row of each table of its data
// source. The viewer shows that text, Export writes it to the destination file, and
// PrintToPrinter prints it.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
    public enum PaperOrientation { DefaultPaperOrientation }
    public enum PaperSize { DefaultPaperSize }
    public enum PaperSource { Upper }
    public enum PrinterDuplex { Default }
    public enum ExportFormatType { RichText, Excel, PortableDocFormat, HTML40 }
    public enum ExportDestinationType { DiskFile }

    public class ExportOptions
    {
        public ExportFormatType ExportFormatType;
        public ExportDestinationType ExportDestinationType;
        public object DestinationOptions;
        public object FormatOptions;
    }

    public class DiskFileDestinationOptions
    {
        public string DiskFileName = "";
    }

    public class ExcelFormatOptions
    {
        public bool ExcelUseConstantColumnWidth;
    }

    public class PdfRtfWordFormatOptions
    {
        public bool UsePageRange;
    }

    public class HTMLFormatOptions
    {
        public string HTMLBaseFolderName = "";
        public string HTMLFileName = "";
        public bool HTMLEnableSeparatedPages;
        public bool HTMLHasPageNavigator;
        public bool UsePageRange;
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ParameterFieldCurrentValueException : Exception
    {
        public ParameterFieldCurrentValueException(string sMessage) : base(sMessage) { }
    }

    public class PrintOptions
    {
        public PaperOrientation PaperOrientation;
        public CrystalDecisions.Shared.PaperSize PaperSize;
        public CrystalDecisions.Shared.PaperSource PaperSource;
        public PrinterDuplex PrinterDuplex;
        public string PrinterName = "";
    }

    public class ReportClass : Component
    {
        private object m_DataSource;
        private NameValueCollection m_Params = new NameValueCollection();

        public PrintOptions PrintOptions = new PrintOptions();
        public ExportOptions ExportOptions = new ExportOptions();
        public event EventHandler InitReport;

        // the report's file: its class name with the .rpt extension
        public virtual string FilePath
        {
            get { return GetType().Name + ".rpt"; }
        }

        public void SetDataSource(object DataSource)
        {
            m_DataSource = DataSource;
        }

        public void SetParameterValue(string sName, object Value)
        {
            // The value is kept only as its text, whereas Crystal Reports keeps the typed value
            // for the report's parameter field.
            m_Params[sName] = Convert.ToString(Value);
        }

        public string RenderText()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetType().Name);
            foreach (string sName in m_Params.AllKeys)
            {
                sb.AppendFormat("{0}: {1}\r\n", sName, m_Params[sName]);
            }
            DataSet Ds = m_DataSource as DataSet;
            if (Ds != null)
            {
                foreach (DataTable Table in Ds.Tables)
                {
                    sb.AppendFormat("\r\n[{0}]\r\n", Table.TableName);
                    string[] sColArr = new string[Table.Columns.Count];
                    for (int i = 0; i < sColArr.Length; i++) sColArr[i] = Table.Columns[i].ColumnName;
                    sb.AppendLine(String.Join(" | ", sColArr));
                    foreach (DataRow Row in Table.Rows)
                    {
                        sb.AppendLine(String.Join(" | ", Array.ConvertAll(Row.ItemArray, Convert.ToString)));
                    }
                }
            }
            return sb.ToString();
        }

        // HTML goes into a folder named after the report under HTMLBaseFolderName, as the real
        // engine does; the other formats go to DiskFileName
        public void Export()
        {
            // Every format is written as the plain text of RenderText, with HTML only wrapped in a
            // pre block, whereas Crystal Reports writes real RTF, Excel, PDF or HTML output.
            string sPath = ((DiskFileDestinationOptions)ExportOptions.DestinationOptions).DiskFileName;
            string sText = RenderText();
            HTMLFormatOptions Html = ExportOptions.FormatOptions as HTMLFormatOptions;
            if (ExportOptions.ExportFormatType == ExportFormatType.HTML40 && Html != null)
            {
                string sName = Path.GetFileName(FilePath.Replace('\\', '/'));
                string sDir = Path.Combine(Html.HTMLBaseFolderName, sName.Substring(0, sName.Length - 4));
                Directory.CreateDirectory(sDir);
                sPath = Path.Combine(sDir, Html.HTMLFileName);
                sText = "<html><body><pre>" + System.Net.WebUtility.HtmlEncode(sText) + "</pre></body></html>";
            }
            File.WriteAllText(sPath, sText);
        }

        /// <summary>
        /// Only the copies and PrintOptions.PrinterName are used; bCollated, the page range and the
        /// paper settings are ignored, and all the text goes on one page, whereas Crystal Reports
        /// honours them and paginates.
        /// </summary>
        public void PrintToPrinter(int iCopies, bool bCollated, int iStartPage, int iEndPage)
        {
            string sText = RenderText();
            PrintDocument Doc = new PrintDocument();
            Doc.DocumentName = GetType().Name;
            Doc.PrinterSettings.PrinterName = PrintOptions.PrinterName;
            Doc.PrinterSettings.Copies = (short)iCopies;
            Doc.PrintPage += delegate (object sender, PrintPageEventArgs Ev)
            {
                using (Font PrintFont = new Font("Courier New", 9))
                {
                    Ev.Graphics.DrawString(sText, PrintFont, Brushes.Black, Ev.MarginBounds);
                }
            };
            Doc.Print();
        }

        // nothing is held open
        public void Close()
        {
        }
    }
}

namespace CrystalDecisions.Windows.Forms
{
    using CrystalDecisions.CrystalReports.Engine;

    public class CrystalReportViewer : UserControl
    {
        private TextBox m_Text = new TextBox();
        private object m_ReportSource;

        /// <summary>
        /// These flags and Zoom have no effect in this stub; the Crystal viewer uses them for its
        /// view, toolbar buttons and group tree.
        /// </summary>
        public int ActiveViewIndex;
        public bool DisplayGroupTree;
        public bool ShowGroupTreeButton;
        public bool ShowRefreshButton;
        public bool ShowTextSearchButton;

        public CrystalReportViewer()
        {
            m_Text.Multiline = true;
            m_Text.ReadOnly = true;
            m_Text.ScrollBars = ScrollBars.Both;
            m_Text.WordWrap = false;
            m_Text.Font = new Font(FontFamily.GenericMonospace, 9);
            m_Text.Dock = DockStyle.Fill;
            Controls.Add(m_Text);
        }

        public object ReportSource
        {
            get { return m_ReportSource; }
            set
            {
                m_ReportSource = value;
                ReportClass Rpt = value as ReportClass;
                // The report is rendered to text once, when it is set, whereas the Crystal viewer
                // shows formatted pages.
                m_Text.Text = (Rpt != null) ? Rpt.RenderText() : "";
            }
        }

        // the text has one size
        public void Zoom(int iZoomLevel)
        {
        }
    }
}
