using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace CMS.Controls
{
    // a picture (an embedded resource file name) with its caption
    public class ImageInfo
    {
        public string m_sFile;
        public string m_sCaption;

        public ImageInfo(string sFile, string sCaption)
        {
            m_sFile = sFile;
            m_sCaption = sCaption;
        }
    }

    // a column of a printed line: its share of the width in percent, its
    // alignment and its font style
    public class ContentColumn
    {
        public int m_iWidthPct;
        public StringAlignment m_Alignment;
        public FontStyle m_FontStyle;

        public ContentColumn(int iWidthPct, StringAlignment Alignment, FontStyle Style)
        {
            m_iWidthPct = iWidthPct;
            m_Alignment = Alignment;
            m_FontStyle = Style;
        }
    }

    /// <summary>
    /// What a printed page holds besides a list: derived classes print their
    /// own lines before the list and a row of pictures under it.
    /// </summary>
    public class PgContents
    {
        // prefix of the embedded picture resources, e.g. "MyApp.Images"
        public string m_sResName = "";
        public Font m_PrintFont = new Font("Arial", 9);

        public virtual void PrintProductLineImages(PrintPageEventArgs Ev, int iPageNum, RectangleF rectFull, RectangleF rectBody)
        {
        }

        // returns the vertical offset where the list starts
        public virtual float PrintPreListContents(PrintPageEventArgs Ev, int iPageNum, RectangleF rectFull, RectangleF rectBody, float fInitialYOffset)
        {
            return fInitialYOffset;
        }

        // prints the pictures side by side across rectDraw, each over its caption
        public void PrintImageLine(PrintPageEventArgs Ev, int iPageNum, RectangleF rectDraw, string sResName, ImageInfo[] ImageArr)
        {
            float fCellWidth = rectDraw.Width / ImageArr.Length;
            float fCaptionHeight = m_PrintFont.GetHeight(Ev.Graphics);
            StringFormat Fmt = new StringFormat();
            Fmt.Alignment = StringAlignment.Center;
            for (int i = 0; i < ImageArr.Length; i++)
            {
                RectangleF rectCell = new RectangleF(rectDraw.Left + i * fCellWidth, rectDraw.Top, fCellWidth, rectDraw.Height);
                string sRes = (sResName == "") ? ImageArr[i].m_sFile : sResName + "." + ImageArr[i].m_sFile;
                Stream Str = GetType().Assembly.GetManifestResourceStream(sRes);
                if (Str != null)
                {
                    using (Image Img = Image.FromStream(Str))
                    {
                        float fSide = Math.Min(rectCell.Width, rectCell.Height - fCaptionHeight);
                        Ev.Graphics.DrawImage(Img, rectCell.Left + (rectCell.Width - fSide) / 2, rectCell.Top, fSide, fSide);
                    }
                }
                Ev.Graphics.DrawString(ImageArr[i].m_sCaption, m_PrintFont, Brushes.Black,
                    new RectangleF(rectCell.Left, rectCell.Bottom - fCaptionHeight, rectCell.Width, fCaptionHeight), Fmt);
            }
        }

        // prints sContent, split at '|' into the columns, at fOffset; returns
        // the offset of the next line
        public float PrintContent(PrintPageEventArgs Ev, RectangleF rectBody, float fOffset, ContentColumn[] Columns, string sContent)
        {
            string[] sPartArr = sContent.Split('|');
            float fLeft = rectBody.Left;
            float fHeight = m_PrintFont.GetHeight(Ev.Graphics);
            for (int i = 0; i < Columns.Length && i < sPartArr.Length; i++)
            {
                float fWidth = rectBody.Width * Columns[i].m_iWidthPct / 100;
                StringFormat Fmt = new StringFormat();
                Fmt.Alignment = Columns[i].m_Alignment;
                using (Font ColFont = new Font(m_PrintFont, Columns[i].m_FontStyle))
                {
                    Ev.Graphics.DrawString(sPartArr[i], ColFont, Brushes.Black, new RectangleF(fLeft, fOffset, fWidth, fHeight), Fmt);
                }
                fLeft += fWidth;
            }
            return fOffset + fHeight;
        }
    }
}
