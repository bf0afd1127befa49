/*
 * Prints the query report's page extras: a strip of four captioned images below the body, and a
 * two-column summary of one query's statistics ahead of the list. Both methods override PgContents
 * hooks and take every printed figure from the QueryStats given to the constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using CMS;
using CMS.Controls;
using CMS.Utils;

namespace DNSBLTracker
{
	internal class BLMPgContents : PgContents
	{
		public QueryStats m_QryStats;

		public BLMPgContents(QueryStats QryStats)
		{
			m_QryStats = QryStats;
		}

		public override void PrintProductLineImages(PrintPageEventArgs Ev, int iPageNum, RectangleF rectFull, RectangleF rectBody)
		{
			ImageInfo[]	ImageArr;
			float		fRowHeight;
			RectangleF	rectDraw;

			ImageArr = new ImageInfo[4];
			ImageArr[0] = new ImageInfo("BLM100x100Praetor.jpg", "Praetor Antispam");
			ImageArr[1] = new ImageInfo("BLM100x100PraetorMeM.jpg", "Managed eMail");
			ImageArr[2] = new ImageInfo("BLM100x100BLM.jpg", "BL-Monitor Plus");
			ImageArr[3] = new ImageInfo("BLM100x100CMSC.jpg", "Consulting");

			// The band between the body's bottom and the page's bottom is split in two and the
			// images go in the lower half; e.g. a body ending at 1000 on a page ending at 1100
			// gives a 50-high row starting at 1050.
			fRowHeight = (rectFull.Bottom - rectBody.Bottom) / 2;	// Half
			rectDraw = new RectangleF(rectFull.Left, rectBody.Bottom + fRowHeight, rectFull.Right - rectFull.Left, (rectFull.Bottom - rectBody.Bottom) / 2);
			PrintImageLine(Ev, iPageNum, rectDraw, m_sResName, ImageArr);
		}	// end of PrintProductLineImages()

		public override float PrintPreListContents(PrintPageEventArgs Ev, int iPageNum, RectangleF rectFull, RectangleF rectBody, float fInitialYOffset)
		{
			float	fOffset;
			ContentColumn[]	Columns;
			string	sContent;

			fOffset = fInitialYOffset;

			// The '|' in each content string below separates the text for these two columns: a
			// 30-wide bold label and a 70-wide regular value.
			Columns = new ContentColumn[2] { new ContentColumn(30, StringAlignment.Near, FontStyle.Bold), new ContentColumn(70, StringAlignment.Near, FontStyle.Regular) };

			sContent = string.Format("Query started on:|{0}", m_QryStats.m_dtStart.ToString());
			fOffset = PrintContent(Ev, rectBody, fOffset, Columns, sContent);

			sContent = string.Format("Duration:|{0}", m_QryStats.m_sDuration);
			fOffset = PrintContent(Ev, rectBody, fOffset, Columns, sContent);

			sContent = string.Format("Total #IPs queried:|{0}", m_QryStats.m_iTotalIPs);
			fOffset = PrintContent(Ev, rectBody, fOffset, Columns, sContent);

			// The percentage is computed in float and shown with one decimal; e.g. 7 blacklisted
			// of 40 queried prints as "7 (17.5%)".
			sContent = string.Format("#IPs blacklisted:|{0} ({1}%)", m_QryStats.m_iBlacklistCount, ((float)m_QryStats.m_iBlacklistCount * 100 / (float)m_QryStats.m_iTotalIPs).ToString("F01"));
			fOffset = PrintContent(Ev, rectBody, fOffset, Columns, sContent);

			sContent = string.Format("Average Query Time:|{0}s", m_QryStats.m_fAvgQryTime.ToString("F03"));
			fOffset = PrintContent(Ev, rectBody, fOffset, Columns, sContent);

			// Six lines of the print font's height are left blank after the summary, and the
			// returned offset is where the next content starts.
			fOffset = fOffset + (m_PrintFont.GetHeight(Ev.Graphics) * 6);

			return fOffset;
		}	// end of PrintPreListContents()
	}	// end of BLMPgContents class
}
