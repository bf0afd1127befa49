/*
 * Reads a W3C-style extended log file line by line and hands the values of chosen columns to a
 * caller-supplied callback. ProcessSmtpLog calls InitLogProcessor to record the wanted field
 * names, then passes each line to ProcessLine. Lines starting with '#' go to ProcessCommentLine,
 * and a "#Fields:" line makes ProcessFieldsInfo map each wanted name to its column index. Each
 * data line after that is split by ParseLine, and the picked values are passed to AnalyzeCallBack.
 * The field arrays, column positions and the seen-"#Fields" flag are instance state shared by
 * these steps, so one instance should scan one log at a time.
 */
using System;
using System.IO;

namespace CMS.Utils
{
    // called once per log line with the values of the target fields, in the
    // order given to InitLogProcessor; returning false stops the log scan
    public delegate bool AnalyzeLogDelegate(string[] sTargetInfoArr);

    public class SmtpLogHelper
    {
        //
        // state variables
        //

        string m_sStatus;

        /// <summary>
        /// Pipe-delimited list of wanted field names, exactly as passed to InitLogProcessor.
        /// </summary>
        string m_sTargetFields;
        string[] m_sTargetFieldsArr;
        int m_iNumTargetFields;
        /// <summary>
        /// For each wanted field, its zero-based column in data lines, or -1 when the last
        /// "#Fields:" line did not list it.
        /// </summary>
        int[] m_iTargetFieldPosArr;

        // signals that line starting "#Fields: " has been encountered
        bool m_bDefLineEncountered;

        public AnalyzeLogDelegate AnalyzeCallBack;

        //
        // constructor
        //

        public SmtpLogHelper(AnalyzeLogDelegate CallBack)
        {
            m_sStatus = "";

            m_sTargetFields = "";
            m_sTargetFieldsArr = null;
            m_iNumTargetFields = 0;
            m_bDefLineEncountered = false;
            AnalyzeCallBack = CallBack;
        }

        //
        // public methods
        //

        // target fields should be delimited by pipe symbols '|' 
        // prepares the log file for the first read
        public void
            InitLogProcessor(string sTargetFields)
        {
            m_sTargetFields = sTargetFields;
            // "date|c-ip|cs-method" becomes three target names; the callback's array uses this
            // same order.
            m_sTargetFieldsArr = sTargetFields.Split("|".ToCharArray());
            m_iNumTargetFields = m_sTargetFieldsArr.GetLength(0);
            m_iTargetFieldPosArr = new int[m_iNumTargetFields];
            m_bDefLineEncountered = false;
        }

        // parses and stores information from the "#Fields: " line
        public bool
            ProcessFieldsInfo(string sLine)
        {
            bool bSuccess = true;
            // Substring(8) drops the 8-character "#Fields:" prefix. For example, "#Fields: date
            // time c-ip" gives columns date=0, time=1, c-ip=2.
            string sFieldsLine = sLine.Substring(8).TrimStart();
            string[] sFieldsArr = sFieldsLine.Split(" ".ToCharArray());
            int iFieldsArrCount = sFieldsArr.GetLength(0);

            for (int i = 0; i < m_iNumTargetFields; i++)
            {
                // -1 until found: a field this line does not list reads as ""
                m_iTargetFieldPosArr[i] = -1;
                for (int j = 0; j < iFieldsArrCount; j++)
                {
                    // There is no break, so if a name appears twice in the header, its last column
                    // wins.
                    if (m_sTargetFieldsArr[i] == sFieldsArr[j])
                    {
                        m_iTargetFieldPosArr[i] = j;
                    }
                }
            }


            return bSuccess;
        }

        // used to parse comment lines (starting with '#")
        public bool
            ProcessCommentLine(string sLine)
        {
            bool bSuccess = true;

            // The prefix test ignores case. A later "#Fields:" line in the same file remaps the
            // columns for the lines after it.
            if (String.Compare(sLine, 0, "#Fields:", 0, 8, true) == 0)
            {
                ProcessFieldsInfo(sLine);
                m_bDefLineEncountered = true;
            }
            else if (String.Compare(sLine, 0, "#Software:", 0, 10, true) == 0)
            {
            }
            else if (String.Compare(sLine, 0, "#Version:", 0, 9, true) == 0)
            {
            }
            else if (String.Compare(sLine, 0, "#Date:", 0, 6, true) == 0)
            {
            }
            else
            {
            }


            return bSuccess;
        }

        public bool
            ParseLine(string sLine)
        {
            bool bSuccess = true;

            // Columns are split on single spaces, the same way as the header, so header and data
            // indices line up.
            string[] sArr = sLine.Split(" ".ToCharArray());
            int iArrCount = sArr.GetLength(0);

            string[] sTargetInfoArr = new string[m_iNumTargetFields];
            for (int i = 0; i < m_iNumTargetFields; i++)
            {
                // A data line shorter than the header, or a field the header lacks, gives ""
                // rather than an index error.
                if (m_iTargetFieldPosArr[i] >= 0 && m_iTargetFieldPosArr[i] < iArrCount)
                {
                    sTargetInfoArr[i] = sArr[m_iTargetFieldPosArr[i]];
                }
                else
                {
                    sTargetInfoArr[i] = "";
                }
            }

            bSuccess = AnalyzeCallBack(sTargetInfoArr);

            return bSuccess;
        }

        public bool
            ProcessLine(string sLine)
        {
            bool bSuccess = true;

            sLine = sLine.TrimStart();

            if (sLine.Length == 0)
            {
                return bSuccess;
            }

            if (sLine[0] == '#')
            {
                ProcessCommentLine(sLine);
            }
            else
            {
                // Data lines before the first "#Fields:" line are skipped but still return true,
                // so the scan goes on.
                if (m_bDefLineEncountered)
                {
                    bSuccess = ParseLine(sLine);
                }
            }

            return bSuccess;
        }

        public int
            ProcessSmtpLog(string sPath, string sFields)
        {
            int iLines = 0;
            // This resets the seen-"#Fields" flag, so each file must supply its own header line.
            InitLogProcessor(sFields);

            try
            {
                bool bSuccess = true;

                string sLine = "";
                // FileShare.ReadWrite allows a log that another process still has open for writing
                // to be read.
                FileStream Fs = new FileStream(sPath, FileMode.Open,
                    FileAccess.Read, FileShare.ReadWrite);
                using (StreamReader Sr = new StreamReader(Fs, System.Text.Encoding.UTF8))
                {
                    // The scan stops after the first false from the callback. iLines counts every
                    // line read, including comments, blank lines and the line that stopped the
                    // scan.
                    while (bSuccess && (sLine = Sr.ReadLine()) != null)
                    {
                        bSuccess = ProcessLine(sLine);
                        iLines++;
                    }
                    Sr.Close();
                }
            }
            catch (Exception E)
            {
                // The failure text is stored and the exception is rethrown, so the caller still
                // receives it.
                m_sStatus = String.Format("Failed to load {0} ({1})", sPath,
                    E.Message);
                throw;
            }

            return iLines;
        }
    }
}
