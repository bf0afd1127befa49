using System.Text.RegularExpressions;

namespace CMS.Utils
{
    // direction of a message as recorded in the mail filter's event log
    public enum eDirections
    {
        eInbound = 0,
        eOutbound = 1,
    }

    public class SmtpHelper
    {
        public const string PATTERN_IPV4 =
            @"\A(25[0-5]|2[0-4]\d|[0-1]?\d?\d)(\.(25[0-5]|2[0-4]\d|[0-1]?\d?\d)){3}\z";
        // note: optional period on end of following v6 patterns to allow for
        //   the period used to delimit done in SMTP logs
        //  2 colon-separated hex patterns repeated 7 times and following the 8. field
        // Example: 0000:0000:0000:0000:0000:0000:0000:0000
        public const string PATTERN_IPV6 =
            @"\A(?:[0-9a-fA-F]{1,4}:){7}[0-9a-fA-F]{1,4}\z";
        // 2 colon-separated hex patterns w/ 1 upto 7 colons between
        // \z is end of string anchor
        // Example: 0000::0000:0000::0000:0000
        public const string PATTERN_IPV6_HEXCOMPRESSED =
            @"\A((?:[0-9A-Fa-f]{1,4}(?::[0-9A-Fa-f]{1,4})*)?)::((?:[0-9A-Fa-f]{1,4}(?::[0-9A-Fa-f]{1,4})*)?)\z";
        // 6 colon-separated hex patterns followed by ipv4 address
        // Example: 0000:0000:0000:0000:0000:0000:192.168.1.1
        public const string PATTERN_IPV6_6HEX4DEC =
            @"\A((?:[0-9A-Fa-f]{1,4}:){6,6})(25[0-5]|2[0-4]\d|[0-1]?\d?\d)(\.(25[0-5]|2[0-4]\d|[0-1]?\d?\d)){3}\z";
        // up to 5 colon-separated hex patterns preceeding and & up to 5
        // colon-separated hex patterns, both followed by a
        //  double colon followed by ipv4 address
        // Example: 0000::0000:0000::192.168.1.1
        public const string PATTERN_IPV6_HEX4DECCOMPRESSED =
            @"\A((?:[0-9A-Fa-f]{1,4}(?::[0-9A-Fa-f]{1,4})*)?)::((?:[0-9A-Fa-f]{1,4}:)*)(25[0-5]|2[0-4]\d|[0-1]?\d?\d)(\.(25[0-5]|2[0-4]\d|[0-1]?\d?\d)){3}\z";

        /// <summary>
        /// Checks to see that a proper IPv4 dotted address is entered.
        /// </summary>

        public static bool IsValidIPv4(string sIPv4)
        {
            bool bRetVal = false;

            Regex re = new Regex(PATTERN_IPV4);
            Match m = re.Match(sIPv4);

            if (m.Success)
            {
                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Checks to see that a proper IP address is entered; v6 is not
        /// supported by ardec v3.0.
        /// </summary>

        public static bool IsValidIP(string sIP)
        {
            return IsValidIPv4(sIP);
        }

    }
}
