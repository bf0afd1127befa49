// Stand-in for the vendor's licence decoder, which can't be had here. It refuses every code:
// nothing decodes, so no licence check passes.
namespace CMS.Utils
{
    public class AuthCodeDecode
    {
        // returns 0 when the code decodes; this stand-in always returns -1 and sets nothing
        public int DecodeAuthCodeDate(string sAuthCode, int iKeyID, ref string sRegisteredBy,
            ref int iMonth, ref int iDay, ref int iYear)
        {
            return -1;
        }
    }
}
