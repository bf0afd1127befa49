using System;
using System.Linq;
using System.Resources;

namespace CMS.Utils
{
    /// <summary>
    /// Contains helpers for doing operations in set theory.
    /// </summary>
    public class SetTheory
    {
        /// <summary>
        /// Set theory Diff: Elements of iArrA which are not in iArrB (IndexArrA NOT IN IndexArrB).
        /// iArrA or iArrB need not be sorted.
        /// </summary>
        /// <returns>Array containing the Diff of iArrA and iArrB, or null in error case.
        /// (Array will not contain any duplicated elements, even if iArrA or iArrB contain
        /// duplicated elements.</returns>
        /// 
        public static int[] Diff(int[] iArrA, int[] iArrB) 
        {
            string strDiff = "";

            if (iArrA == null) return null;
            if (iArrB == null) return iArrA;

            // each value once, so a repeated input value is neither emitted twice nor left unmatched
            iArrA = iArrA.Distinct().ToArray();
            iArrB = iArrB.Distinct().ToArray();
            int numEls = iArrA.GetLength(0);
            int numElsB = iArrB.GetLength(0);

            Array.Sort(iArrA);
            Array.Sort(iArrB);

            int it1 = 0;
            int it2 = 0;

            while (it1 < numEls && it2 < numElsB) 
            {
                int valA = iArrA[it1];
                int valB = iArrB[it2];

                if (valA < valB) 
                {
                    strDiff += valA.ToString();
                    strDiff += ",";
                    it1++;
                } 
                else if (valA == valB) 
                {
                    it1++;
                    it2++;
                } 
                else if (valA > valB) 
                {
                    it2++;
                }
            }

            while(it1 < numEls) 
            {
                strDiff += iArrA[it1++];
                strDiff += ",";
            }

            char [] charArr = ",".ToCharArray();

            strDiff = strDiff.TrimEnd(charArr); // Take of trailing separator
            int[] iArrDiff = null;

            if (strDiff != "") 
            {
                string[] strResult = strDiff.Split(charArr);
                int nResults = strResult.GetLength(0);

                if (strDiff != "" && nResults > 0) 
                {
                    iArrDiff = new int[nResults];
                    for (int ii = 0; ii < nResults; ii++)
                        iArrDiff[ii] = System.Convert.ToInt32(strResult[ii]);
                }
                Array.Sort(iArrDiff);
            }

            return iArrDiff;
        }

        /// <summary>
        /// Set theory Symmetric-Diff: Elements of iArrA which are not in iArrB, and elements
        /// of iArrB which are not in iArrA ( (IndexArrA NOT IN IndexArrB) OR
        /// (IndexArrB NOT IN IndexArrA) ).
        /// iArrA or iArrB need not be sorted.
        /// </summary>
        /// <returns>Array containing the Symmetric-Diff of iArrA and iArrB, or null
        /// in error case. (Array will not contain any duplicated elements, even if
        /// iArrA or iArrB contain duplicated elements.)</returns>
        /// 
        public static int[] SymmetricDiff(int[] iArrA, int[] iArrB) 
        {
            string strSymDiff = "";

            if (iArrA == null) return iArrB;
            if (iArrB == null) return iArrA;

            // each value once, so a repeated input value is neither emitted twice nor left unmatched
            iArrA = iArrA.Distinct().ToArray();
            iArrB = iArrB.Distinct().ToArray();
            int numEls = iArrA.GetLength(0);
            int numElsB = iArrB.GetLength(0);

            Array.Sort(iArrA);
            Array.Sort(iArrB);

            int it1 = 0;
            int it2 = 0;

            while (it1 < numEls && it2 < numElsB) 
            {
                int valA = iArrA[it1];
                int valB = iArrB[it2];

                if (valA < valB) 
                {
                    strSymDiff += valA.ToString();
                    strSymDiff += ",";
                    it1++;
                } 
                else if (valA == valB) 
                {
                    it1++;
                    it2++;
                } 
                else if (valA > valB) 
                {
                    strSymDiff += valB.ToString();
                    strSymDiff += ",";
                    it2++;
                }
            }

            while(it1 < numEls) 
            {
                strSymDiff += iArrA[it1++];
                strSymDiff += ",";
            }

            while (it2 < numElsB) 
            {
                strSymDiff += iArrB[it2++];
                strSymDiff += ",";
            }

            char [] charArr = ",".ToCharArray();

            strSymDiff = strSymDiff.TrimEnd(charArr); // Take of trailing separator
            int[] iArrSymDiff = null;

            if (strSymDiff != "") 
            {
                string[] strResult = strSymDiff.Split(charArr);
                int nResults = strResult.GetLength(0);

                if (strSymDiff != "" && nResults > 0) 
                {
                    iArrSymDiff = new int[nResults];
                    for (int ii = 0; ii < nResults; ii++)
                        iArrSymDiff[ii] = System.Convert.ToInt32(strResult[ii]);
                }
                Array.Sort(iArrSymDiff);
            }

            return iArrSymDiff;
        }

        /// <summary>
        /// Set theory Intersection: Elements which are in both iArrA and iArrB.
        /// iArrA or iArrB need not be sorted.
        /// </summary>
        /// <returns>Array containing the intersection of iArrA and iArrB, or null
        /// in error case. (Array will not contain any duplicated elements, even
        /// if iArrA or iArrB contain duplicated elements.)</returns>
        /// 
        public static int[] Intersection(int[] iArrA, int[] iArrB) 
        {
            string strIntsctn = "";

            if (iArrA == null) return null;
            if (iArrB == null) return null;

            // each value once, so a repeated input value is neither emitted twice nor left unmatched
            iArrA = iArrA.Distinct().ToArray();
            iArrB = iArrB.Distinct().ToArray();
            int numEls = iArrA.GetLength(0);
            int numElsB = iArrB.GetLength(0);

            Array.Sort(iArrA);
            Array.Sort(iArrB);

            int it1 = 0;
            int it2 = 0;

            while (it1 < numEls && it2 < numElsB) 
            {
                int valA = iArrA[it1];
                int valB = iArrB[it2];

                if (valA < valB) 
                {
                    it1++;
                } 
                else if (valA == valB) 
                {
                    strIntsctn += valA.ToString();
                    strIntsctn += ",";
                    it1++;
                    it2++;
                } 
                else if (valA > valB) 
                {
                    it2++;
                }
            }

            char [] charArr = ",".ToCharArray();

            strIntsctn = strIntsctn.TrimEnd(charArr); // Take of trailing separator
            int[] iArrIntsctn = null;

            if (strIntsctn != "") 
            {
                string[] strResult = strIntsctn.Split(charArr);
                int nResults = strResult.GetLength(0);

                if (nResults > 0) 
                {
                    iArrIntsctn = new int[nResults];
                    for (int ii = 0; ii < nResults; ii++)
                        iArrIntsctn[ii] = System.Convert.ToInt32(strResult[ii]);
                }

                Array.Sort(iArrIntsctn);
            }

            return iArrIntsctn;
        }

        /// <summary>
        /// Set theory Union: Elements which are in either iArrA or iArrB or both.
        /// iArrA or iArrB need not be sorted.
        /// </summary>
        /// <returns>Array containing the union of iArrA and iArrB, or null in
        /// error case. (Array will not contain any duplicated elements, even
        /// if iArrA or iArrB contain duplicated elements.)</returns>
        public static int[] Union(int[] iArrA, int[] iArrB) 
        {
            string strUnion = "";

            if (iArrA == null) return iArrB;
            if (iArrB == null) return iArrA;

            // each value once, so a repeated input value is neither emitted twice nor left unmatched
            iArrA = iArrA.Distinct().ToArray();
            iArrB = iArrB.Distinct().ToArray();
            int numEls = iArrA.GetLength(0);
            int numElsB = iArrB.GetLength(0);

            Array.Sort(iArrA);
            Array.Sort(iArrB);

            int it1 = 0;
            int it2 = 0;

            while (it1 < numEls && it2 < numElsB) 
            {
                int valA = iArrA[it1];
                int valB = iArrB[it2];

                if (valA < valB) 
                {
                    strUnion += valA.ToString();
                    strUnion += ",";
                    it1++;
                } 
                else if (valA == valB) 
                {
                    strUnion += valA.ToString();
                    strUnion += ",";
                    it1++;
                    it2++;
                } 
                else if (valA > valB) 
                {
                    strUnion += valB.ToString();
                    strUnion += ",";
                    it2++;
                }
            }

            while(it1 < numEls) 
            {
                strUnion += iArrA[it1++];
                strUnion += ",";
            }

            while (it2 < numElsB) 
            {
                strUnion += iArrB[it2++];
                strUnion += ",";
            }

            char [] charArr = ",".ToCharArray();

            strUnion = strUnion.TrimEnd(charArr); // Take of trailing separator

            int[] iArrUnion = null;
            if (strUnion != "")
            {
                string[] strResult = strUnion.Split(charArr);
                int nResults = strResult.GetLength(0);

                if (nResults > 0) 
                {
                    iArrUnion = new int[nResults];
                    for (int ii = 0; ii < nResults; ii++)
                        iArrUnion[ii] = System.Convert.ToInt32(strResult[ii]);
                }
                Array.Sort(iArrUnion);
            }

            return iArrUnion;
        }

    }
}
