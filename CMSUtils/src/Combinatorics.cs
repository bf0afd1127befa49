/*
 * Lists combinations of the indexes 0..n-1 as comma-joined text, and turns such text back into int
 * arrays, so output of nCr can be handed to ParseComboAsInts.
 */
using System;
using System.Collections.Specialized;

namespace CMS.Utils
{
    public class Combinatorics
    {
        // Fills sComboColl with every r-element subset of 0..n-1, in
        // ascending order, each as text such as "0,3,5"; returns their count
        public static int
            nCr(int n, int r, ref StringCollection sComboColl)
        {
            if (sComboColl == null)
            {
                sComboColl = new StringCollection();
            }
            // Out-of-range r gives 0 and adds nothing, but a null collection has already been
            // created; r = 0 also gives 0, not the one empty subset.
            if (r < 1 || r > n)
            {
                return 0;
            }

            // Starts from the smallest combination {0, 1, ..., r-1}.
            int[] iCombo = new int[r];
            for (int i = 0; i < r; i++)
            {
                iCombo[i] = i;
            }

            int iCount = 0;
            while (true)
            {
                string[] sElemArr = new string[r];
                for (int i = 0; i < r; i++)
                {
                    sElemArr[i] = iCombo[i].ToString();
                }
                sComboColl.Add(String.Join(",", sElemArr));
                iCount++;

                // advance the rightmost element that can still move
                int j = r - 1;
                // Slot j is at its highest value n-r+j; for n=5, r=3 and {0,3,4}, slots 2 and 1
                // are full, so j=0 and the next combination is {1,2,3}.
                while (j >= 0 && iCombo[j] == n - r + j)
                {
                    j--;
                }
                if (j < 0)
                {
                    break;
                }
                iCombo[j]++;
                // Refills the slots after j with consecutive values, the smallest continuation.
                for (int k = j + 1; k < r; k++)
                {
                    iCombo[k] = iCombo[k - 1] + 1;
                }
            }

            // Only new entries are counted; any the caller passed in stay in the collection.
            return iCount;
        }

        // "0,3,5" gives {0, 3, 5}
        public static int[]
            ParseComboAsInts(string sCombo)
        {
            string[] sElemArr = sCombo.Split(",".ToCharArray());
            int[] iComboArr = new int[sElemArr.GetLength(0)];
            for (int i = 0; i < iComboArr.Length; i++)
            {
                // A part that is not an integer, including an empty one, throws FormatException.
                iComboArr[i] = System.Convert.ToInt32(sElemArr[i].Trim());
            }
            return iComboArr;
        }
    }
}
