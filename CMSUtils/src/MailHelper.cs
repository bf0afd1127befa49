/*
 * Builds one message from the caller's recipients, subject, body and attachment paths, then sends
 * it with an SmtpClient set up from the smtp section of the .config file. Any exception along the
 * way is caught, so MailReport returns false and leaves the reason in m_sError instead of
 * throwing.
 */
using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;

namespace CMS.Utils
{
    // Mails reports through SMTP; the server, port, sender and delivery
    // method (a pickup folder may stand for the server) come from the
    // system.net/mailSettings/smtp section of the program's .config
    public class MailHelper
    {
        /// <summary>
        /// Text of the last failure; MailReport resets it to "" on each call.
        /// </summary>
        public string m_sError;

        public MailHelper()
        {
            m_sError = "";
        }

        // "<>" or "" stands for no address
        private static void
            AddRecipients(MailAddressCollection Coll, string sAddrs)
        {
            if (sAddrs == null || sAddrs.Trim() == "" || sAddrs.Trim() == "<>")
            {
                return;
            }
            // Semicolons become commas so that a list such as "a@x;b@y" is added as two addresses;
            // a malformed address throws, which MailReport catches.
            Coll.Add(sAddrs.Replace(';', ','));
        }

        // attachments are file paths separated by '|'
        public bool
            MailReport(string sBCC, string sTo, string sCC, string sSubject, string sBody,
            string sAttachments)
        {
            bool bSuccess = true;
            m_sError = "";
            try
            {
                SmtpSection Smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
                // Disposing the message after sending also releases the attachment files it
                // opened.
                using (MailMessage Msg = new MailMessage())
                {
                    // An empty or malformed From in the config makes MailAddress throw, which ends
                    // in the catch below.
                    Msg.From = new MailAddress(Smtp.From);
                    AddRecipients(Msg.To, sTo);
                    AddRecipients(Msg.CC, sCC);
                    AddRecipients(Msg.Bcc, sBCC);
                    Msg.Subject = sSubject;
                    Msg.Body = sBody;
                    if (sAttachments != null)
                    {
                        // Empty entries are dropped, so "a.txt||b.txt" or a trailing '|' adds no
                        // blank path.
                        foreach (string sPath in sAttachments.Split("|".ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                        {
                            Msg.Attachments.Add(new Attachment(sPath));
                        }
                    }
                    SmtpClient Client = new SmtpClient(Smtp.Network.Host, Smtp.Network.Port);
                    Client.DeliveryMethod = Smtp.DeliveryMethod;
                    // The pickup folder is copied too, so a config set to deliver to a folder
                    // writes the message there instead of contacting the host.
                    Client.PickupDirectoryLocation = Smtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    Client.Send(Msg);
                }
            }
            catch (Exception E)
            {
                m_sError = String.Format("Failed to mail the report ({0})", E.Message);
                bSuccess = false;
            }
            return bSuccess;
        }
    }
}
