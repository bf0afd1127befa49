// Stand-in for the DNSBL lookup engine (the COM library dnsblLib), which can't be had here.
// It does the real work with the system resolver: for the IPv4 address a.b.c.d and the zone Z
// it resolves d.c.b.a.Z and times the lookup. An answer means listed, "name not found" means
// not listed.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace dnsblLib
{
    public class EngineClass
    {
        // a lookup that takes longer is given up as timed out
        public const int TIMEOUT_MS = 8000;

        // when true, Lookup stops at the first server that lists the address
        public bool StopOnFirstFound = true;

        // after Lookup: one entry per server queried, in order, comma-separated, each a prefix
        // and the milliseconds taken: '+' listed, '-' not listed, '!' failed, '$' timed out
        public string TimingInfo = "";

        // Looks sIP up in every zone of Servers (an array of names); true when any lists it.
        // Info names each zone that lists it with its answers, or starts "ERROR:" when sIP is
        // not an IPv4 address.
        public bool Lookup(object Servers, object IP, ref object Info)
        {
            StringBuilder sbInfo = new StringBuilder();
            StringBuilder sbTiming = new StringBuilder();
            bool bFound = false;
            TimingInfo = "";

            string sReversed = ReverseIPv4((string)IP);
            if (sReversed == null)
            {
                Info = String.Format("ERROR: '{0}' is not an IPv4 address", IP);
                return false;
            }

            foreach (object Server in (Array)Servers)
            {
                string sAnswer = "";
                char cPrefix = Resolve(sReversed + "." + Server, ref sAnswer, sbTiming);
                if (cPrefix == '+')
                {
                    bFound = true;
                    sbInfo.AppendFormat("{0}{1}: {2}", sbInfo.Length > 0 ? "\r\n" : "", Server, sAnswer);
                    if (StopOnFirstFound) break;
                }
            }

            TimingInfo = sbTiming.ToString();
            Info = sbInfo.ToString();
            return bFound;
        }

        // Lookup against the one server; Timing gets its single entry
        public bool Query(object Server, object IP, ref object Result, ref object Timing)
        {
            bool bFound = Lookup(new object[] { Server }, IP, ref Result);
            Timing = TimingInfo;
            return bFound;
        }

        private static string ReverseIPv4(string sIP)
        {
            IPAddress Addr;
            if (sIP == null || !IPAddress.TryParse(sIP.Trim(), out Addr) ||
                Addr.AddressFamily != AddressFamily.InterNetwork || sIP.Trim().Split('.').Length != 4)
            {
                return null;
            }
            byte[] bArr = Addr.GetAddressBytes();
            return String.Format("{0}.{1}.{2}.{3}", bArr[3], bArr[2], bArr[1], bArr[0]);
        }

        private static char Resolve(string sName, ref string sAnswer, StringBuilder sbTiming)
        {
            char cPrefix;
            Stopwatch Watch = Stopwatch.StartNew();
            try
            {
                Task<IPAddress[]> Lookup = Dns.GetHostAddressesAsync(sName);
                if (!Lookup.Wait(TIMEOUT_MS))
                {
                    cPrefix = '$';
                }
                else
                {
                    string[] sAddrArr = Array.ConvertAll(Lookup.Result, A => A.ToString());
                    sAnswer = String.Join(" ", sAddrArr);
                    cPrefix = (sAddrArr.Length > 0) ? '+' : '-';
                }
            }
            catch (AggregateException E)
            {
                SocketException SE = E.InnerException as SocketException;
                cPrefix = (SE != null && (SE.SocketErrorCode == SocketError.HostNotFound ||
                    SE.SocketErrorCode == SocketError.NoData)) ? '-' : '!';
            }
            sbTiming.AppendFormat("{0}{1}{2}", sbTiming.Length > 0 ? "," : "", cPrefix, Watch.ElapsedMilliseconds);
            return cPrefix;
        }
    }
}
