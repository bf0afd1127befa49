/*
 * Holds two small string helpers: one splits a backslash-delimited path, and one reads the leading
 * integer of a string.
 */
using System;

namespace CMS.Utils
{
    public class StrHelper
    {
        public static void 
            SplitPath(string sPath, ref string sDir, ref string sFname)
        {
            string sDelims = @"\";
            // "C:\a\b.txt" gives sDir "C:\a" and sFname "b.txt". A path with no backslash gives
            // sDir "" and the whole path as sFname.
            string[] sDirArr = sPath.Split(sDelims.ToCharArray());
            int iDirArrCount = sDirArr.GetLength(0);

            sDir = String.Join(sDelims, sDirArr, 0, iDirArrCount - 1);
            sFname = sDirArr[iDirArrCount - 1];
        }

        public static int
            GetNumber(string sStr)
        {
            int iVal = 0;
            int len = sStr.Length;
            int i = len;
            for (i = 0; i < len; i++)
            {
                if (! Char.IsDigit(sStr[i]))
                {
                    break;
                }
            }
            // "42abc" gives "42". A string with no leading digit leaves "", which Convert.ToInt32
            // rejects with a FormatException.
            string sNumStr = sStr.Substring(0, i);
            iVal = System.Convert.ToInt32(sNumStr);
            return iVal;
        }

    }
}
