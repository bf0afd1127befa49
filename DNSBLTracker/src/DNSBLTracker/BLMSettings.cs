/*
 * Holds the program's settings, loads them from an XML file in the BLM namespace and saves them
 * back, and checks activation data. ReadConfig fills the fields from the file, decrypting the
 * password, email and registration values through GetPlainText and then deriving option flags with
 * ProcessOptions. WriteConfig encrypts the same values with GetSecureText and rewrites the whole
 * file. The constructor supplies starting values before any file is read. The Enforce methods trim
 * the DNSBL list and mail server collection to a limit, and ActivateNow stores registration data
 * only when IsActivated accepts it for today's date.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Security;
using System.Security.Cryptography;
using CMS;
using CMS.Utils;
using CMS.Controls;
using System.Drawing.Printing;

namespace DNSBLTracker
{
	public class BLMSettings
	{
		public bool			m_bFree = true;
		public string		m_sError;
		public ConnectionSettings		m_ConnSettings;
		public CriteriaData				m_Criteria;
		/// <summary>
		/// WriteConfig treats each entry as a one-character checked flag followed by the server
		/// name.
		/// </summary>
		public string[]					m_DNSBLArr;
		public string		m_sIPFilePath;
		public string		m_sLastAnnouncementDate;
		public string		m_sLastAnnouncementDisplayed;
		public string		m_sExportCSVPath_DNSBL;
		public string		m_sExportCSVPath_IP;
		public string		m_sEmailAddress;
		public bool			m_bAutoEmailMIPReports;
		public bool			m_bAutoEmailMIPReportsToCMS;
		public string		m_sRegisteredEmail;
		public string		m_sAC;
		public string		m_sDateActivated;
		public bool			m_bHideSponsorWdw;
		/// <summary>
		/// Kept encrypted exactly as read and written back unchanged; ProcessOptions decrypts it to
		/// set m_bUnlimitedIPs and m_bUseInternalWeb.
		/// </summary>
		public string		m_sOptionsEncrypted;
		public bool			m_bUnlimitedIPs;
		public bool			m_bUseInternalWeb;

		public string		m_sMMSMyMasterDNSBLPath;
		public bool			m_bMMSUseCMSMasterList;
		public DNSBLCollection		m_MasterDNSBLColl;
		public MailServerCollection	m_MailSvrColl;
		public int			m_iMMSRequeryPeriod;
		public bool			m_bMMSAutoSendReport;
		public bool			m_bMMSSendOnlyWhenBlacklisted;

		/// <summary>
		/// Used by the constructor and also by ReadConfig when the MMSRequeryPeriod element is
		/// missing or not a number.
		/// </summary>
		public const int	DEFAULT_MMS_REQUERYPERIOD = 60;

		public BLMSettings()
		{
			m_sError = "";
			m_ConnSettings = new ConnectionSettings();
			m_DNSBLArr = null;
			m_sIPFilePath = "";
			m_sLastAnnouncementDate = "";
			m_sLastAnnouncementDisplayed = "";
			m_sExportCSVPath_DNSBL = "";
			m_sExportCSVPath_IP = "";
			m_sEmailAddress = "";
			m_bAutoEmailMIPReports = true;
			m_bAutoEmailMIPReportsToCMS = true;
			m_bHideSponsorWdw = true;
			m_sOptionsEncrypted = "";
			m_bUnlimitedIPs = false;
			m_bUseInternalWeb = false;

			// MMS
			m_sMMSMyMasterDNSBLPath = "";
			m_bMMSUseCMSMasterList = true;
			m_MasterDNSBLColl = new DNSBLCollection();
			m_MailSvrColl = new MailServerCollection();
			m_iMMSRequeryPeriod = DEFAULT_MMS_REQUERYPERIOD;
			m_bMMSAutoSendReport = true;
			m_bMMSSendOnlyWhenBlacklisted = false;

			m_Criteria = new CriteriaData();
		}	// end of constructor

		/// <summary>
		/// Trims and encrypts a value for storage; null, empty or whitespace-only input and any
		/// exception from Security.SecurePassword all give an empty string, so WriteConfig writes
		/// an empty element instead of failing.
		/// </summary>
		string GetSecureText(string sPlainText)
		{
			string		sTrimmedText;
			string		sSecureTxt;

			if (sPlainText == null) return "";
		
			sTrimmedText = sPlainText.Trim();	

			sSecureTxt = string.Empty;
			if (sTrimmedText.Length > 0) 
			{
				try
				{
					sSecureTxt = Security.SecurePassword(sTrimmedText);
				}
				catch (Exception)
				{
					sSecureTxt = "";
				}
			}

			return sSecureTxt;
		}	// end of GetSecureText

		/// <summary>
		/// Reverse of GetSecureText: null, empty or undecryptable input becomes an empty string, so
		/// a missing or damaged element reads as an empty setting rather than aborting ReadConfig.
		/// </summary>
		string GetPlainText(string sSecureText)
		{
			string		sPlainTxt;

			if (sSecureText == null) return "";
			
			sPlainTxt = string.Empty;
			if (sSecureText.Length > 0) 
			{
				try 
				{
					sPlainTxt = Security.UnsecurePassword(sSecureText);	
				}
				catch (Exception)
				{ 
					sPlainTxt = ""; 
				}
			}
			
			return sPlainTxt;
		}	// end of GetPlainText


		/// <summary>
		/// Null or empty input returns the default without parsing; text Convert.ToInt32 rejects,
		/// such as "abc" or a number beyond int range, also falls back to the default.
		/// </summary>
		public int GetInteger(string sValue, int iDefaultValue)
		{
			int		iValue = iDefaultValue;

			try
			{
				if (sValue != null && sValue != "") iValue = Convert.ToInt32(sValue);
			}
			catch
			{ 
				iValue = iDefaultValue;
			}

			return iValue;
		}

		/// <summary>
		/// Matching is case-insensitive, so the "True"/"False" that bool.ToString writes in
		/// WriteConfig reads back correctly; any other text keeps the default, and a null value
		/// throws on ToUpper and is caught, also giving the default.
		/// </summary>
		public bool GetBoolean(string sValue, bool bDefaultValue)
		{
			bool	bValue=bDefaultValue;

			try
			{
				sValue = sValue.ToUpper();
				if (sValue == "TRUE") 
				{
					bValue = true;
				}
				else if (sValue == "FALSE") 
				{
					bValue = false;
				}
			}
			catch
			{ 
				bValue = bDefaultValue;
			}

			return bValue;
		}

		/// <summary>
		/// Returns sValue as given, so a null stays null.
		/// </summary>
		public string GetString(string sValue, string sDefaultValue)
		{
			string	sValueStr=sDefaultValue;

			try
			{
				sValueStr = sValue;
			}
			catch
			{ 
				sValueStr = sDefaultValue;
			}

			return sValueStr;
		}

		/// <summary>
		/// Both flags are reset first so that a cleared options value turns them off; each is then
		/// set if its keyword appears anywhere in the decrypted text. An undecryptable value
		/// decrypts to empty and leaves both off.
		/// </summary>
		public void ProcessOptions()
		{
			string	sOptions;

			m_bUnlimitedIPs = false;
			m_bUseInternalWeb = false;
			if (m_sOptionsEncrypted != null && m_sOptionsEncrypted != "")
			{
				sOptions = GetPlainText(m_sOptionsEncrypted);
				if (sOptions.IndexOf("UnlimitedIPs") >= 0)
				{
					m_bUnlimitedIPs = true;
				}
				if (sOptions.IndexOf("UseInternalWeb") >= 0)
				{
					m_bUseInternalWeb = true;
				}
			}
		}

		public bool ReadConfig(string sXmlPath)
		{
			bool		bStatus=true;
			string[]	pArray;
			XmlHelper	xh = new XmlHelper();
			String[] sArr;

			m_sError = "";
			// Connection defaults are set before loading so that they stand if the file cannot be
			// loaded.
			m_ConnSettings.m_sServerName = "(local)";
			m_ConnSettings.m_iAuthType = ConnectionSettings.AUTHTYP_WINDOWS;
			m_ConnSettings.m_sUsername = "";
			m_ConnSettings.m_sPassword = "";
			bStatus = xh.Load(sXmlPath);
			XmlNamespaceManager xnm = new XmlNamespaceManager (xh.m_Doc.NameTable);
			xnm.AddNamespace("BLM", "http://tempuri.org/BLMonitor.xsd");
			xh.SetNS(xnm);

			if (bStatus) 
			{
				sArr = xh.GetNodeElementInfo("//BLM:LOGSQLServer", "ServerName,AuthType,Username,Password");
				m_ConnSettings.m_sServerName = (sArr[0]==null)?"(local)":sArr[0];
				// Convert.ToByte turns a missing (null) AuthType into 0.
				m_ConnSettings.m_iAuthType = System.Convert.ToByte(sArr[1]);
				m_ConnSettings.m_sUsername = sArr[2];
				string	sPassword = sArr[3];
				m_ConnSettings.m_sPassword = GetPlainText(sPassword);

				sArr = xh.GetNodeElementInfo("//BLM:IPFilePath", "IPFilePath");
				m_sIPFilePath = sArr[0];

				sArr = xh.GetNodeElementInfo("//BLM:EmailAddr", "EmailAddr");
				string	sEmailAddr = sArr[0];
				m_sEmailAddress = GetPlainText(sEmailAddr);

				sArr = xh.GetNodeElementInfo("//BLM:RD1", "RD1");		// Registration Data
				m_sRegisteredEmail = GetPlainText(sArr[0]);

				sArr = xh.GetNodeElementInfo("//BLM:RD2", "RD2");		// Registration Data
				m_sAC = GetPlainText(sArr[0]);

				sArr = xh.GetNodeElementInfo("//BLM:RD3", "RD3");		// Registration Data
				m_sDateActivated = GetPlainText(sArr[0]);

				sArr = xh.GetNodeElementInfo("//BLM:Options", "Options");		// Registration Data
				m_sOptionsEncrypted = sArr[0];
				// Must follow the assignment above, since ProcessOptions reads
				// m_sOptionsEncrypted.
				ProcessOptions();

				m_DNSBLArr = xh.GetNodeElementAttribInfoDump("//BLM:DNSBL", "server", "checked,name", "1,-", "");

				sArr = xh.GetNodeElementInfo("//BLM:Announcement", "LastDate,LastDisplayed");
				m_sLastAnnouncementDate = sArr[0];
				m_sLastAnnouncementDisplayed = sArr[1];

				sArr = xh.GetNodeElementInfo("//BLM:ExportCSV_Path", "DNSBLname,IP");
				m_sExportCSVPath_DNSBL = sArr[0];
				m_sExportCSVPath_IP = sArr[1];

				// The sArr indexes follow this name list, not the order WriteConfig writes the
				// elements (it writes RuleDesc before Subject), so a new criterion needs its name
				// and index added here and an element added there.
				sArr = xh.GetNodeElementInfo("//BLM:Criteria", "StartDate,EndDate,DateRangeShortcut,LocalDomain,Direction,SortBy,SortDir,From,Recipient,Subject,Events,Evts,TopCount,RuleDesc");
				m_Criteria.m_sStartDateTime = sArr[0];
				m_Criteria.m_sEndDateTime = sArr[1];
				m_Criteria.m_sDateRangeShortcut = sArr[2];
				m_Criteria.m_sLocalDomain = sArr[3];
				m_Criteria.m_iDirection = GetInteger(sArr[4], 0);
				m_Criteria.m_sSortBy = sArr[5]; 
				m_Criteria.m_iSortDir = GetInteger(sArr[6], 0);
				m_Criteria.m_sFrom = sArr[7];
				m_Criteria.m_sRecipient = sArr[8];
				m_Criteria.m_sSubject = sArr[9];
				m_Criteria.m_sEvents = sArr[10];
				m_Criteria.m_sEvts = sArr[11];
				m_Criteria.m_iTopCount = GetInteger(sArr[12], 0);
				m_Criteria.m_sRuleDesc = sArr[13];

				// Read Auto email settings
				sArr = xh.GetNodeElementInfo("//BLM:AutoEmailMIPReports", "AutoEmailMIPReports");
				m_bAutoEmailMIPReports = GetBoolean(sArr[0], true);

				sArr = xh.GetNodeElementInfo("//BLM:AutoEmailMIPReportsToCMS", "AutoEmailMIPReportsToCMS");
				m_bAutoEmailMIPReportsToCMS = GetBoolean(sArr[0], true);

				// MMS
				// ---
				sArr = xh.GetNodeElementInfo("//BLM:MMSUseCMSMasterList", "MMSUseCMSMasterList");
				m_bMMSUseCMSMasterList = GetBoolean(sArr[0], true);

				sArr = xh.GetNodeElementInfo("//BLM:MMSMyMasterDNSBLPath", "MMSMyMasterDNSBLPath");
				m_sMMSMyMasterDNSBLPath = GetString(sArr[0], "");

				// Parse the mail servers to task
				pArray = xh.GetNodeElementAttribInfoDump("//BLM:MyMailServers", "MailServer", "checked,name,ip,desc", "1,-,-,-", ",");
				// A description may hold commas, so the line splits into at most four fields.
				foreach (string sLine in pArray)
				{
					// Fields arrive as checked, name, ip, desc; lines with fewer than four fields
					// are skipped and only "1" counts as checked. E.g. "1,mx1,ip1,main, backup"
					// adds mx1 with description "main, backup", checked.
					string[]	DataArr = sLine.Split(",".ToCharArray(), 4);
					if (DataArr.GetLength(0) == 4)
					{
						m_MailSvrColl.Add(DataArr[1], DataArr[2], DataArr[3], DataArr[0]=="1");
					}
				}

				sArr = xh.GetNodeElementInfo("//BLM:MMSRequeryPeriod", "MMSRequeryPeriod");
				// An absent or non-numeric period falls back to DEFAULT_MMS_REQUERYPERIOD through
				// GetInteger.
				m_iMMSRequeryPeriod = GetInteger(sArr[0], DEFAULT_MMS_REQUERYPERIOD);

				sArr = xh.GetNodeElementInfo("//BLM:MMSAutoSendReport", "MMSAutoSendReport");
				m_bMMSAutoSendReport = GetBoolean(sArr[0], true);

				sArr = xh.GetNodeElementInfo("//BLM:MMSSendOnlyWhenBlacklisted", "MMSSendOnlyWhenBlacklisted");
				m_bMMSSendOnlyWhenBlacklisted = GetBoolean(sArr[0], false);

				sArr = xh.GetNodeElementInfo("//BLM:HideSponsorWdw", "HideSponsorWdw");
				m_bHideSponsorWdw = GetBoolean(sArr[0], true);
			}
			
			// When the load fails, no field but the connection settings reset above is changed.
			return bStatus;
		}	// end of ReadConfig

		/// <summary>
		/// Encrypts the sensitive values first, then writes the file in one pass with element names
		/// matching ReadConfig's queries. Any exception, such as an unwritable path or a null
		/// m_DNSBLArr, is stored in m_sError and the method returns false.
		/// </summary>
		public bool WriteConfig(string sXmlPath)
		{
			bool					bStatus=true;
			XmlTextWriter			xw=null;
			string					sEncryptedPassword=string.Empty;
			string					sEncryptedEmailAddr=string.Empty;
			string					sEncryptedRegEmail=string.Empty;
			string					sEncryptedAC=string.Empty;
			string					sEncryptedDate=string.Empty;

			m_sError = "";
			try
			{
				sEncryptedPassword = GetSecureText(m_ConnSettings.m_sPassword);
				sEncryptedEmailAddr = GetSecureText(m_sEmailAddress);
				sEncryptedRegEmail = GetSecureText(m_sRegisteredEmail);
				sEncryptedAC = GetSecureText(m_sAC);
				sEncryptedDate = GetSecureText(m_sDateActivated);
						
				// A null encoding makes XmlTextWriter write UTF-8.
				xw = new XmlTextWriter(sXmlPath, null);
				xw.Formatting = Formatting.Indented;
				xw.WriteStartDocument();
				xw.WriteComment ("This file is used/maintained by BLMonitor");

				xw.WriteStartElement ("Praetor");
				// Writing xmlns on the root puts every element in the namespace that ReadConfig
				// maps to the BLM prefix, which its XPath queries need in order to match.
				xw.WriteAttributeString ("xmlns","http://tempuri.org/BLMonitor.xsd");

				xw.WriteElementString ("EmailAddr", sEncryptedEmailAddr);

				xw.WriteElementString ("RD1", sEncryptedRegEmail);
				xw.WriteElementString ("RD2", sEncryptedAC);
				xw.WriteElementString ("RD3", sEncryptedDate);

				// Options is left out when empty; ReadConfig then finds nothing and ProcessOptions
				// leaves both flags off.
				if (m_sOptionsEncrypted != null && m_sOptionsEncrypted != "")
				{
					xw.WriteElementString ("Options", m_sOptionsEncrypted);
				}

				xw.WriteElementString ("IPFilePath", m_sIPFilePath);

				// LOGSQLServer is nested in MessageLog; ReadConfig's //BLM:LOGSQLServer query
				// finds it at any depth.
				xw.WriteStartElement ("MessageLog");
					xw.WriteStartElement ("LOGSQLServer");
						xw.WriteElementString("ServerName", m_ConnSettings.m_sServerName);
						xw.WriteElementString("AuthType", Convert.ToString(m_ConnSettings.m_iAuthType));
						xw.WriteElementString("Username", m_ConnSettings.m_sUsername);
						xw.WriteElementString("Password", sEncryptedPassword);
					xw.WriteEndElement();
				xw.WriteEndElement();

				xw.WriteStartElement ("DNSBL");
				foreach (string sLine in m_DNSBLArr)
				{
					xw.WriteStartElement ("server");
						// Splits the entry back into its parts: e.g. "1abc" writes name "abc" with
						// checked "1".
						xw.WriteAttributeString("name", sLine.Substring(1));
						xw.WriteAttributeString("checked", sLine[0].ToString());
					xw.WriteEndElement();
				}
				xw.WriteEndElement();

				xw.WriteStartElement ("Announcement");
					xw.WriteElementString("LastDate", m_sLastAnnouncementDate);
					xw.WriteElementString("LastDisplayed", m_sLastAnnouncementDisplayed);
				xw.WriteEndElement();

				xw.WriteStartElement ("ExportCSV_Path");
					xw.WriteElementString("DNSBLname", m_sExportCSVPath_DNSBL);
					xw.WriteElementString("IP", m_sExportCSVPath_IP);
				xw.WriteEndElement();

				xw.WriteStartElement("Criteria");
					xw.WriteElementString("StartDate", m_Criteria.m_sStartDateTime);
					xw.WriteElementString("EndDate", m_Criteria.m_sEndDateTime);
					xw.WriteElementString("DateRangeShortcut", m_Criteria.m_sDateRangeShortcut);
					xw.WriteElementString("LocalDomain", m_Criteria.m_sLocalDomain);
					xw.WriteElementString("Direction", m_Criteria.m_iDirection.ToString());
					xw.WriteElementString("SortBy", m_Criteria.m_sSortBy);
					xw.WriteElementString("SortDir", m_Criteria.m_iSortDir.ToString());
					xw.WriteElementString("From", m_Criteria.m_sFrom);
					xw.WriteElementString("Recipient", m_Criteria.m_sRecipient);
					xw.WriteElementString("RuleDesc", m_Criteria.m_sRuleDesc);
					xw.WriteElementString("Subject", m_Criteria.m_sSubject);
					xw.WriteElementString("Events", m_Criteria.m_sEvents);
					xw.WriteElementString("Evts", m_Criteria.m_sEvts);
					xw.WriteElementString("TopCount", m_Criteria.m_iTopCount.ToString());
				xw.WriteEndElement();

				xw.WriteElementString ("AutoEmailMIPReports", m_bAutoEmailMIPReports.ToString());
				xw.WriteElementString ("AutoEmailMIPReportsToCMS", m_bAutoEmailMIPReportsToCMS.ToString());

				// write MMS settings
				xw.WriteElementString("MMSUseCMSMasterList", m_bMMSUseCMSMasterList.ToString());
				xw.WriteElementString("MMSMyMasterDNSBLPath", m_sMMSMyMasterDNSBLPath);

				xw.WriteStartElement ("MyMailServers");
				foreach (MailServerInfo MailSvr in m_MailSvrColl)
				{
					xw.WriteStartElement ("MailServer");
					xw.WriteAttributeString("name", MailSvr.m_sServerName);
					xw.WriteAttributeString("ip", MailSvr.m_sIP);
					xw.WriteAttributeString("desc", MailSvr.m_sDesc);
					// Written as "1" or "0" because ReadConfig treats only "1" as checked.
					xw.WriteAttributeString("checked", MailSvr.m_bChecked?"1":"0");
					xw.WriteEndElement();
				}
				xw.WriteEndElement();
				xw.WriteElementString("MMSRequeryPeriod", m_iMMSRequeryPeriod.ToString());
				xw.WriteElementString("MMSAutoSendReport", m_bMMSAutoSendReport.ToString());
				xw.WriteElementString("MMSSendOnlyWhenBlacklisted", m_bMMSSendOnlyWhenBlacklisted.ToString());
	
				xw.WriteElementString("HideSponsorWdw", m_bHideSponsorWdw.ToString());
				xw.WriteEndElement();
				xw.Flush();
				xw.Close();
			}
			catch (Exception ex)
			{
				m_sError = string.Format("Exception: {0}", ex.Message.ToString());
				bStatus = false;
			}
			finally
			{
				if (xw != null) 
				{
					xw.Close();
				}
			}

			return bStatus;
		}	// end of WriteConfig

		/// <summary>
		/// Keeps only the first iLimit entries; e.g. 12 entries with a limit of 8 keep entries 0 to
		/// 7. A null list or one already within the limit is left alone.
		/// </summary>
		public void EnforceMIP_DNSBLCount(int iLimit)
		{
			if (m_DNSBLArr != null)
			{
				if (m_DNSBLArr.GetLength(0) > iLimit)
				{
					string[]	sTmpArr = new string[iLimit];

					Array.Copy(m_DNSBLArr, sTmpArr, iLimit);
					m_DNSBLArr = sTmpArr;
				}
			}
		}	// end of EnforceMIP_DNSBLCount()

		/// <summary>
		/// Removes servers from the end; the count is taken once, so the loop runs iCount-iLimit
		/// times, e.g. 5 servers with a limit of 3 removes the last two.
		/// </summary>
		public void EnforceMMS_MailServerCount(int iLimit)
		{
			int	iCount = m_MailSvrColl.Count;

			if (iCount > iLimit)
			{
				for (int i=0; i<iCount-iLimit; i++)
				{
					m_MailSvrColl.RemoveAt(m_MailSvrColl.Count - 1);
				}
			}
		}	// end of EnforceMMS_MailServerCount()

		/// <summary>
		/// All three values must be non-empty, the code must decode with a zero result into a
		/// registrant and expiry date, the email's first six characters upper-cased must equal that
		/// registrant, and the activation date must be no later than the expiry. Any exception,
		/// such as an email under six characters or an impossible date, yields false.
		/// </summary>
		public static bool IsActivated(string sRegEmail, string sAC, string sDateActivated)
		{
			bool		bActivated=false;

			try 
			{
				// Get the prefix
				if (sRegEmail == null || sRegEmail == "") return false;

				// get the authcode
				if (sAC == null || sAC == "") return false;

				// Is there a date activated?
				if (sDateActivated == null || sDateActivated == "") return false;
						
				string			sRegisteredBy = ""; 
				int				iMonth = 0; 
				int				iDay = 0; 
				int				iYear = 0; 
				int				iRet; 
				string			sPrefix;
				string[]		sArr;
				int				iActive_Y, iActive_M, iActive_D;
				DateTime		dtActive, dtExpired;

				// get the authcode date, regby, etc
				AuthCodeDecode ACode = new AuthCodeDecode();

				iRet = ACode.DecodeAuthCodeDate(sAC, 0, ref sRegisteredBy, ref iMonth, ref iDay, ref iYear);
				if (iRet == 0)
				{
					sPrefix = sRegEmail.Substring(0,6);
					sPrefix = sPrefix.ToUpper().PadRight(6);

					// The date is read in year/month/day order, the order ActivateNow writes with
					// "yyyy/MM/dd".
					sArr = sDateActivated.Split("/".ToCharArray());
					if (sArr.GetLength(0) == 3)
					{
						iActive_Y = Convert.ToInt16(sArr[0]);
						iActive_M = Convert.ToInt16(sArr[1]);
						iActive_D = Convert.ToInt16(sArr[2]);

						if (sPrefix == sRegisteredBy)
						{
							dtActive = new DateTime(iActive_Y, iActive_M, iActive_D);
							dtExpired = new DateTime(iYear, iMonth, iDay);

							if (dtActive <= dtExpired)
							{
								bActivated = true;
							}
						}
					}
				}
			}
			catch
			{
				bActivated = false;
			}

			return bActivated;

		}	// end of IsActivated

		/// <summary>
		/// Tests the trimmed email and code against today's date and only on success stores all
		/// three fields, which WriteConfig later encrypts into RD1 to RD3; on rejection nothing
		/// changes.
		/// </summary>
		public bool ActivateNow(string sRegEmail, string sAC)
		{
			bool	bActivated = false;

			string	sEmail = sRegEmail.Trim();
			string	sAuth = sAC.Trim();
			DateTime dtNow = DateTime.Now;
			string dtNowStr = dtNow.ToString("yyyy/MM/dd");

			if (IsActivated(sEmail, sAuth, dtNowStr))
			{
				m_sRegisteredEmail = sEmail;
				m_sAC = sAuth;
				m_sDateActivated = dtNowStr;
				bActivated = true;
			}

			return bActivated;

		}	// end of ActivateNow


		/// <summary>
		/// Clearing the date alone makes IsActivated return false, while the stored email and code
		/// are kept.
		/// </summary>
		public void DeActivateNow()
		{
			m_sDateActivated = "";
		}	// end of DeActivateNow
	}	// end of class BLMSettings

}	// end of namespace
