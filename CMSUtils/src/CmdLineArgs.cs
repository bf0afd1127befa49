using System;

namespace CMS.Utils
{
    // The directives and the values found for them on the command line
    public class CmdLine
    {
        public string[] m_Directives;
        // one value per directive; "" when the directive was not given
        public string[] m_Values;

        public CmdLine()
        {
            m_Directives = new string[0];
            m_Values = new string[0];
        }

        public string
            GetStr(int iIndex)
        {
            return GetStr(iIndex, "");
        }

        public string
            GetStr(int iIndex, string sDefault)
        {
            if (iIndex < 0 || iIndex >= m_Values.Length || m_Values[iIndex] == "")
            {
                return sDefault;
            }
            return m_Values[iIndex];
        }
    }

    // Parses arguments of the form /NAME:value against a list of directives
    // given as one string, e.g. "/STARTDIR:/CFGNAME:"; names match without
    // regard to case
    public class CmdLineArgs
    {
        private string[] m_ArgArr;
        public CmdLine m_CmdLn;

        public CmdLineArgs(string[] sArgArr)
        {
            m_ArgArr = (sArgArr == null) ? new string[0] : sArgArr;
            m_CmdLn = new CmdLine();
        }

        public void
            SetDirectives(string sDirectives)
        {
            string[] sNameArr = sDirectives.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            m_CmdLn.m_Directives = new string[sNameArr.Length];
            m_CmdLn.m_Values = new string[sNameArr.Length];
            for (int i = 0; i < sNameArr.Length; i++)
            {
                m_CmdLn.m_Directives[i] = "/" + sNameArr[i];
                m_CmdLn.m_Values[i] = "";
            }
        }

        // returns 0 on success, -1 when an argument matches no directive
        public virtual int
            Parse()
        {
            int iRet = 0;
            foreach (string sArg in m_ArgArr)
            {
                int iFound = -1;
                for (int i = 0; i < m_CmdLn.m_Directives.Length && iFound < 0; i++)
                {
                    string sDirective = m_CmdLn.m_Directives[i];
                    if (String.Compare(sArg, 0, sDirective, 0, sDirective.Length, true) == 0
                        && sArg.Length >= sDirective.Length)
                    {
                        iFound = i;
                        m_CmdLn.m_Values[i] = sArg.Substring(sDirective.Length);
                    }
                }
                if (iFound < 0)
                {
                    iRet = -1;
                }
            }
            return iRet;
        }
    }
}
