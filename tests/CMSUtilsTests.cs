/*
 * Unit tests for three CMS.Utils helpers: SmtpLogHelper reading a W3C-style log, CMSVersionInfo
 * parsing a version file and comparing versions, and SetTheory combining int arrays. The log tests
 * write a temporary file and give SmtpLogHelper a delegate that records the first element of each
 * array it gets. The delegate's bool result decides whether reading goes on.
 */
using System.Collections.Generic;
using System.IO;
using CMS.Utils;
using Xunit;

namespace BLMonitor.Tests
{
    public class CMSUtilsTests
    {
        [Fact]
        public void SmtpLogHelper_HandsTheCIpFieldOfEachLineToTheDelegateUntilItStops()
        {
            string sPath = Path.GetTempFileName();
            // The second #Fields line moves c-ip from the third column to the second, so the
            // helper must take the layout afresh from each #Fields line. A '-' in the c-ip column
            // is still handed on, and the blank line gives nothing.
            File.WriteAllLines(sPath, new[] {
                "#Software: Microsoft Internet Information Services",
                "#Fields: date time c-ip cs-method",
                "2026-12-01 10:00:00 192.0.2.1 HELO",
                "2026-12-01 10:00:01 - QUIT",
                "",
                "#Fields: date c-ip",
                "2026-12-01 192.0.2.2",
                "2026-12-01 192.0.2.3",
                "2026-12-01 192.0.2.4" });
            var Seen = new List<string>();
            var Helper = new SmtpLogHelper(delegate (string[] sArr)
            {
                Seen.Add(sArr[0]);
                return Seen.Count < 4;
            });

            int iLines = Helper.ProcessSmtpLog(sPath, "c-ip");

            Assert.Equal(new[] { "192.0.2.1", "-", "192.0.2.2", "192.0.2.3" }, Seen);
            // 8 lines are counted, through the one whose delegate call returned false; the ninth
            // is never read.
            Assert.Equal(8, iLines);
            File.Delete(sPath);
        }

        [Fact]
        public void SmtpLogHelper_IgnoresLinesBeforeTheFieldsLine()
        {
            string sPath = Path.GetTempFileName();
            // The first line comes before any #Fields line, so there is no c-ip column for it and
            // it is skipped.
            File.WriteAllLines(sPath, new[] { "192.0.2.9 x", "#Fields: c-ip", "192.0.2.1" });
            var Seen = new List<string>();
            new SmtpLogHelper(sArr => { Seen.Add(sArr[0]); return true; }).ProcessSmtpLog(sPath, "c-ip");
            Assert.Equal(new[] { "192.0.2.1" }, Seen);
            File.Delete(sPath);
        }

        [Fact]
        public void VersionInfo_ReadsTheVersionFileAndComparesVersions()
        {
            var Info = new CMSVersionInfo();
            Info.ProcessWebResponse("VERSION = 2.10.3\r\nDOWNLOAD-URL=http://dl.example/x\r\n" +
                "NEWS-URL=2026-11-01|http://news.example/a\nNEWS-URL=2026-12-01|http://news.example/b\nADV-URL=120|http://ad.example/\ngarbage");

            Assert.Equal("2.10.3", Info.m_sVersion);
            Assert.Equal("http://dl.example/x", Info.m_sDownloadURL);
            // Parts compare as numbers, so 10 is above 9, although as strings "2.10" would sort
            // before "2.9". An equal or higher version gives false.
            Assert.True(Info.IsNewerThan("2.9.9"));
            Assert.False(Info.IsNewerThan("2.10.3"));
            Assert.False(Info.IsNewerThan("3.0.0"));
            Assert.Equal(120, Info.m_AdvURL.TagToLong(300));

            int iIndex = -1;
            // Against "2026-11-15" only the entry dated 2026-12-01 is later, so iIndex becomes 1.
            // A date equal to the newest entry gives false.
            Assert.True(Info.NewerAnnouncementExists("2026-11-15", ref iIndex));
            Assert.Equal("http://news.example/b", Info.m_NewsURLs[iIndex].m_sURL);
            Assert.False(Info.NewerAnnouncementExists("2026-12-01", ref iIndex));
        }

        [Fact]
        public void SetTheory_WorksOnUnsortedArraysAndGivesNullForEmptyResults()
        {
            // The inputs need not be sorted, and the results come out in ascending order.
            int[] A = { 5, 1, 3 };
            int[] B = { 3, 4 };
            Assert.Equal(new[] { 1, 3, 4, 5 }, SetTheory.Union(A, B));
            Assert.Equal(new[] { 3 }, SetTheory.Intersection(A, B));
            Assert.Equal(new[] { 1, 5 }, SetTheory.Diff(A, B));
            Assert.Equal(new[] { 1, 4, 5 }, SetTheory.SymmetricDiff(A, B));
            // An empty result is null, not an empty array, and a null input counts as empty.
            Assert.Null(SetTheory.Intersection(new[] { 1 }, new[] { 2 }));
            Assert.Null(SetTheory.Diff(new[] { 1 }, new[] { 1 }));
            Assert.Equal(B, SetTheory.Union(null, B));

            // values past 16 bits, and values repeated in an input, each come out once
            Assert.Equal(new[] { 1, 40000 }, SetTheory.Diff(new[] { 40000, 1, 1 }, new[] { 5 }));
            Assert.Null(SetTheory.Diff(new[] { 3, 3 }, new[] { 3 }));
            Assert.Equal(new[] { 2, 7 }, SetTheory.Union(new[] { 2, 2 }, new[] { 2, 7 }));
            Assert.Equal(new[] { 3 }, SetTheory.Intersection(new[] { 3, 3 }, new[] { 3, 3 }));
            Assert.Equal(new[] { 1 }, SetTheory.SymmetricDiff(new[] { 1, 1, 2 }, new[] { 2 }));
        }
    }
}
