/*
 * Fetches a plain-text "KEY=value" version document over the web and keeps the latest version,
 * download link, news links and a tagged link. GetFromWebsite clears earlier state, downloads the
 * text and hands it to ProcessWebResponse. That method fills the fields and feeds each NEWS-URL
 * line into a DatedURLCollection of TaggedURL-derived DatedURL entries. Callers then use
 * IsNewerThan to compare version strings by numeric parts. NewerAnnouncementExists asks the
 * collection for the first news item dated after a given date, and the collection sorts itself
 * first if it is not already marked sorted.
 */
using System;
using System.Resources;
using System.Threading;
using System.IO;
using System.Net;
using System.Collections;

namespace CMS.Utils
{
    /// <summary>
    /// Holds the result of one version lookup. m_iStatus reports how the last GetFromWebsite ended.
    /// </summary>
    public class CMSVersionInfo
    {
        public const Int32 CMSVER_SUCCESS = 0;
        public const Int32 CMSVER_ERROR = -1;
        public const Int32 CMSVER_LOADERR = -2;
        public const Int32 CMSVER_WEBTIMEOUT = -3;
        // status of the last version info retrieval, one of the
        // CMSVER_ constants above
        public Int32 m_iStatus;
        public string m_sVersion;
        public string m_sDownloadURL;
        public DatedURLCollection m_NewsURLs;
        public TaggedURL m_AdvURL;

        //
        // constructor
        //
        public CMSVersionInfo()
        {
            InitializeInfo();
        }

        public void
            InitializeInfo()
        {
            // This resets every field, so a new lookup never mixes in news links or values from an
            // earlier one.
            m_iStatus = CMSVER_SUCCESS;
            m_sVersion = "";
            m_sDownloadURL = "";
            m_NewsURLs = new DatedURLCollection();
            m_AdvURL = new TaggedURL();
        }

        public void
            ProcessWebResponse(string sRespHTML)
        {
            string[] sLineArr = sRespHTML.Split("\n".ToCharArray());
            for (int i = 0; i < sLineArr.GetLength(0); i++)
            {
                string sLine = sLineArr[i];
                // The limit of 2 splits only at the first '=', so values such as URLs with query
                // strings keep their own '=' signs.
                string[] sElemArr = sLine.Split("=".ToCharArray(), 2);
                if (sElemArr.GetLength(0) == 2)
                {
                    // Keys are trimmed of spaces and the '\r' of CRLF line ends, then upper-cased,
                    // so "news-url = ..." still matches NEWS-URL.
                    sElemArr[0] = sElemArr[0].Trim(" \r".ToCharArray()).ToUpper();
                    sElemArr[1] = sElemArr[1].Trim(" \r".ToCharArray());
                    switch (sElemArr[0])
                    {
                        case "VERSION":
                            m_sVersion = sElemArr[1];
                            break;
                        case "DOWNLOAD-URL":
                            m_sDownloadURL = sElemArr[1];
                            break;
                        case "NEWS-URL":
                            // Each NEWS-URL line adds one entry. Repeated VERSION, DOWNLOAD-URL
                            // and ADV-URL lines overwrite what an earlier line set.
                            m_NewsURLs.Add(sElemArr[1]);
                            break;
                        case "ADV-URL":
                            m_AdvURL.Parse(sElemArr[1]);
                            break;
                        default:
                            break;
                    }
                }

            }
        }

        public bool
            GetFromWebsite(string sVersionURL, int iTimeout)
        {
            bool bSuccess = true;

            // This clears earlier results first, so a failed call leaves empty values rather than
            // stale ones.
            InitializeInfo();

            try
            {
                string sRespHTML = "";
                Uri uri = new Uri(sVersionURL);
                WebRequest req = WebRequest.Create(uri);
                if (req is HttpWebRequest)
                {
                    ((HttpWebRequest)req).UserAgent = ".NET Framework Example Client";
                }
                req.Timeout = iTimeout;
                // Any failure while requesting or reading the response is reported as
                // CMSVER_WEBTIMEOUT. The empty text is still parsed, which adds nothing.
                try
                {
                    using (WebResponse resp = req.GetResponse())
                    {
                        if (resp is HttpWebResponse)
                        {
                            DateTime hddt = ((HttpWebResponse)resp).LastModified;
                            string sMsLastModified = hddt.ToString();
                        }
                        Stream respStream = resp.GetResponseStream();
                        StreamReader Sr = new StreamReader(respStream, System.Text.Encoding.ASCII);
                        sRespHTML = Sr.ReadToEnd();
                        resp.Close();
                    }
                }
                catch
                {
                    bSuccess = false;
                    m_iStatus = CMSVER_WEBTIMEOUT;
                }

                ProcessWebResponse(sRespHTML);

            }
            catch 
            {
                // Reached when the URL cannot be parsed or no request can be created for it, which
                // gives CMSVER_LOADERR.
                bSuccess = false;
                m_iStatus = CMSVER_LOADERR;
            }
            return bSuccess;
        }

        // returns true if the version read from the website (m_sVersion)
        // is newer than sTargetVersion
        public bool
            IsNewerThan(string sTargetVersion)
        {
            bool bNewerThanTarget = false;
            string [] sTargetArr = sTargetVersion.Split(".".ToCharArray());
            string [] sVersionArr = m_sVersion.Split(".".ToCharArray());
            int iTargetArr = sTargetArr.GetLength(0);
            int iVersionArr = sVersionArr.GetLength(0);
            // Only as many parts as the target has are compared. So "2.1.5" is not newer than
            // "2.1", and "2.1" is not newer than "2.1.5".
            if (iVersionArr > iTargetArr)
            {
                iVersionArr = iTargetArr;
            }
            // Parts are compared as numbers, so "2.10" beats "2.9" at the second part. A part that
            // is not a number counts as 0, and the first unequal part decides the result.
            for (int i = 0; i < iVersionArr && ! bNewerThanTarget; i++)
            {
                long iVersionArrElem;
                try
                {
                    iVersionArrElem = System.Convert.ToInt32(sVersionArr[i]);
                }
                catch
                {
                    iVersionArrElem = 0;
                }
                long iTargetArrElem;
                try
                {
                    iTargetArrElem = System.Convert.ToInt32(sTargetArr[i]);
                }
                catch
                {
                    iTargetArrElem = 0;
                }
                if (iVersionArrElem > iTargetArrElem)
                {
                    bNewerThanTarget = true;
                }
                else if (iTargetArrElem > iVersionArrElem) // target is newer
                {
                    break;
                }
            }
            return bNewerThanTarget;
        }

        public bool
            NewerAnnouncementExists(string sTargetDate, ref Int32 iIndex)
        {
            bool bExists = false;

            // iIndex receives the position in the sorted m_NewsURLs, or -1 when nothing is newer.
            iIndex = m_NewsURLs.FindDatedURLAfter(sTargetDate);
            if (iIndex != -1)
            {
                bExists = true;
            }

            return bExists;
        }
    }

    /// <summary>
    /// A "TAG|URL" pair. m_bValid starts true and is only ever cleared by parsing, never set back
    /// to true.
    /// </summary>
    public class TaggedURL
    {
        public string m_sURL;
        public string m_sTag;
        public bool m_bValid;

        public TaggedURL()
        {
            m_sURL = "";
            m_sTag = "";
            m_bValid = true;
        }

        // expected input format: TAG|URL
        public virtual bool 
            Parse(string sTaggedURLPair)
        {
            bool bSuccess = true;
            string [] sElemArr = sTaggedURLPair.Split("|".ToCharArray());
            int iElemArrCount = sElemArr.GetLength(0);
            if (iElemArrCount > 0)
            {
                m_sTag = sElemArr[0].Trim();
                if (m_sTag == "") m_bValid = false;
            }
            if (iElemArrCount > 1)
            {
                m_sURL = sElemArr[1].Trim();
            }
            if (iElemArrCount == 0)
            {
                bSuccess = false;
            }

            return bSuccess;
        }

        public long
            TagToLong(long lDefault)
        {
            long lTag = lDefault;
            if (m_sTag != "")
            {
                try
                {
                    // A tag that is not an integer, or is outside the Int32 range, gives lDefault.
                    lTag = System.Convert.ToInt32(m_sTag);
                }
                catch
                {
                    lTag = lDefault;
                }
            }
            return lTag;
        }

    }

    /// <summary>
    /// A TaggedURL whose tag is read as a date, used for ordering news links.
    /// </summary>
    public class DatedURL : TaggedURL
    {
        public DateTime m_Date;

        public DatedURL() : base()
        {
            m_Date = new DateTime();
        }

        // expected input format: YYYY-MM-DD|http://www.mysite.com/mypage.html
        public override bool Parse(string sDatedURLPair)
        {
            // The result only reflects the base split. An unreadable date marks the entry invalid,
            // and m_Date keeps its default value.
            bool bSuccess = base.Parse(sDatedURLPair);
            if (bSuccess)
            {
                if (m_sTag != "")
                {
                    try
                    {
                        // This is parsed with the current culture's date rules. ISO forms such as
                        // 2002-05-30 or 2002-05-30T09:00:00 are accepted.
                        m_Date = System.Convert.ToDateTime(m_sTag);
                    }
                    catch
                    {
                        m_bValid = false;
                    }
                }
                else
                {
                    m_bValid = false;
                }
            }

            return bSuccess;
        }

    }

    // a collection of URLs is a group of websites that contain news release
    // information
    public class DatedURLCollection : System.Collections.CollectionBase
    {

        /// <summary>
        /// True only after SortItems. Add(DatedURL) clears it, but Insert and the indexer setter
        /// leave it as it is.
        /// </summary>
        public bool m_bSorted = false;

        public DatedURLCollection()
            : base()
        {
        }

        public DatedURL this[Int32 iIndex]
        {
            get { return ((DatedURL)(List[iIndex])); }
            set { List[iIndex] = value; }
        }

        public Int32 Add(DatedURL Value)
        {
            m_bSorted = false;
            return List.Add(Value);
        }

        // expects date and URL as ISO 8601 date values separated by vertical bar
        // Example:
        // 2002-05-30T09:00:00|URL
        // Presently, only the date is used, and not the time.

        public Int32 Add(string sDatedURLPair)
        {
            Int32 iOutArrIndex = -1;
            DatedURL myDatedURL = new DatedURL();
            bool bSuccess = myDatedURL.Parse(sDatedURLPair);
            if (bSuccess)
            {
                // An entry whose date could not be read is still added, marked invalid, so it is
                // counted and can be indexed.
                iOutArrIndex = Add(myDatedURL);
            }
            return iOutArrIndex;
        }

        public Int32 IndexOf(DatedURL Value)
        {
            return List.IndexOf(Value);
        }
        
        public void Insert(Int32 iIndex, DatedURL Value)
        {
            List.Insert(iIndex, Value);
        }

        public void Remove(DatedURL Value)
        {
            List.Remove(Value);
        }

        public bool Contains(DatedURL Value)
        {
            // If value is not of type DatedURL, this will return false.
            return (List.Contains(Value));
        }

        protected override void OnInsert(Int32 iIndex, Object Value)
        {
            // The type check needs an exact match, so a subclass of DatedURL is rejected as well
            // as any other type.
            if (Value.GetType() != System.Type.GetType("CMS.Utils.DatedURL"))
                throw new ArgumentException("Value must be of type DatedURL.",
                    "Value");
        }
        protected override void OnRemove(Int32 iIndex, Object Value)
        {
            if (Value.GetType() != System.Type.GetType("CMS.Utils.DatedURL"))
                throw new ArgumentException("Value must be of type DatedURL.",
                    "Value");
        }
        protected override void OnSet(Int32 iIndex, Object oldValue, Object newValue)
        {
            if (newValue.GetType() != System.Type.GetType("CMS.Utils.DatedURL"))
                throw new ArgumentException("newValue must be of type DatedURL.",
                    "newValue");
        }
        protected override void OnValidate(Object Value)
        {
            if (Value.GetType() != System.Type.GetType("CMS.Utils.DatedURL"))
                throw new ArgumentException("Value must be of type DatedURL.");
        }

        // sort items by ascending date values
        public void
            SortItems()
        {
            Int32 iCount = List.Count;
            // Pairs are swapped only when both entries are valid, so invalid entries stay where
            // they are and valid ones end ascending among themselves. For example, [June, invalid,
            // May] becomes [May, invalid, June].
            for (int i = 0; i < iCount - 1; i++)
            {
                for (int j = i + 1; j < iCount; j++)
                {
                    DatedURL myDatedURLi = (DatedURL)List[i];
                    DatedURL myDatedURLj = (DatedURL)List[j];
                    if (myDatedURLi.m_bValid &&
                        myDatedURLj.m_bValid &&
                        myDatedURLi.m_Date > myDatedURLj.m_Date)
                    {
                        DatedURL myDatedURLswap = myDatedURLi;
                        myDatedURLi = myDatedURLj;
                        myDatedURLj = myDatedURLswap;
                        List[i] = myDatedURLi;
                        List[j] = myDatedURLj;
                    }
                }
            }
            m_bSorted = true;

        }

        public int
            FindDatedURLAfter(string sTargetDate)
        {
            int iLatestIndex = -1;

            if (!m_bSorted)
            {
                // Sorting first makes the first match below the earliest date after the target.
                SortItems();
            }

            if (sTargetDate != "")
            {
                try
                {
                    DateTime dtTargetDate = System.Convert.ToDateTime(sTargetDate);
                    Int32 iCount = List.Count;
                    // The loop stops at the first match. For entries May 1 and June 1 and a target
                    // of May 15, the result is index 1 (June 1).
                    for (int i = 0; i < iCount && iLatestIndex == -1; i++)
                    {
                        DatedURL myDatedURLi = (DatedURL)List[i];
                        if (myDatedURLi.m_sTag != null && myDatedURLi.m_sTag != "")
                        {
                            try
                            {
                                // Tags are parsed again here rather than using m_Date. Invalid
                                // entries with unreadable tags fail quietly and are skipped.
                                DateTime dtDateCheck =
                                    System.Convert.ToDateTime(myDatedURLi.m_sTag);
                                if (dtDateCheck > dtTargetDate)
                                {
                                    iLatestIndex = i;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                // An empty target date counts every entry as newer, so this returns 0 whenever the
                // list has any entry, even an invalid one.
                if (List.Count > 0)
                {
                    iLatestIndex = 0;
                }
            }
            return iLatestIndex;
        }



    }
}
