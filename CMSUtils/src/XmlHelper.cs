using System;
using System.Collections;
using System.Xml;

namespace CMS.Utils
{
    // Reads values out of an XML settings file
    public class XmlHelper
    {
        public XmlDocument m_Doc;
        private XmlNamespaceManager m_NS;

        public XmlHelper()
        {
            m_Doc = new XmlDocument();
            m_NS = new XmlNamespaceManager(m_Doc.NameTable);
        }

        public bool
            Load(string sPath)
        {
            bool bSuccess = true;
            try
            {
                m_Doc.Load(sPath);
            }
            catch (Exception)
            {
                bSuccess = false;
            }
            return bSuccess;
        }

        public void
            SetNS(XmlNamespaceManager NS)
        {
            m_NS = NS;
        }

        // For the node at sXPath, returns the text of each element named in
        // the comma-separated sNames (the node itself or one of its children,
        // by local name); null for a name not found
        public string[]
            GetNodeElementInfo(string sXPath, string sNames)
        {
            string[] sNameArr = sNames.Split(",".ToCharArray());
            string[] sValueArr = new string[sNameArr.Length];
            XmlNode Node = m_Doc.SelectSingleNode(sXPath, m_NS);
            if (Node == null)
            {
                return sValueArr;
            }
            for (int i = 0; i < sNameArr.Length; i++)
            {
                if (Node.LocalName == sNameArr[i])
                {
                    sValueArr[i] = Node.InnerText;
                    continue;
                }
                foreach (XmlNode Child in Node.ChildNodes)
                {
                    if (Child.NodeType == XmlNodeType.Element && Child.LocalName == sNameArr[i])
                    {
                        sValueArr[i] = Child.InnerText;
                        break;
                    }
                }
            }
            return sValueArr;
        }

        // For each child element sChild of the node at sXPath, returns its
        // attributes named in sAttribs, joined by sSeparator; a missing
        // attribute takes its entry of sDefaults
        public string[]
            GetNodeElementAttribInfoDump(string sXPath, string sChild, string sAttribs,
            string sDefaults, string sSeparator)
        {
            string[] sAttribArr = sAttribs.Split(",".ToCharArray());
            string[] sDefaultArr = sDefaults.Split(",".ToCharArray());
            ArrayList Lines = new ArrayList();
            XmlNode Node = m_Doc.SelectSingleNode(sXPath, m_NS);
            if (Node != null)
            {
                foreach (XmlNode Child in Node.ChildNodes)
                {
                    if (Child.NodeType != XmlNodeType.Element || Child.LocalName != sChild)
                    {
                        continue;
                    }
                    string[] sValueArr = new string[sAttribArr.Length];
                    for (int i = 0; i < sAttribArr.Length; i++)
                    {
                        XmlAttribute Attrib = Child.Attributes[sAttribArr[i]];
                        sValueArr[i] = (Attrib != null) ? Attrib.Value
                            : (i < sDefaultArr.Length ? sDefaultArr[i] : "");
                    }
                    Lines.Add(String.Join(sSeparator, sValueArr));
                }
            }
            return (string[])Lines.ToArray(typeof(string));
        }
    }
}
