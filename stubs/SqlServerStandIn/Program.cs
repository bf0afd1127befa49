// Stand-in for the SQL Server that holds the Praetor log, which can't be had here. It speaks just
// enough TDS (the SQL Server wire protocol) on a loopback port for System.Data.SqlClient: it
// answers PRELOGIN (no encryption), accepts any SQL login (LOGINACK, ENVCHANGE for the database,
// the packet size and the collation, DONE), and answers the program's query of the Praetor log
// (frmMain.QueryIPsFromSql, sent as sp_executesql) over the table tblEvent, kept as a CSV file
// whose header line names its columns (fld_EventDateOnly, fld_EventDirection, fldEventSource,
// fldEvent, fldEventRuleDesc, fldEventSubject, fld_EventCIP; no value holds a comma). It reads
// from the statement and its parameters only what that query needs: the date range, the
// direction, the source, the fldEvent patterns, the LIKE filters on parameters, and TOP n; it
// groups by fld_EventCIP and orders by the count, descending. LIKE takes % as its wildcard and
// ignores case. The result set has the columns fld_EventCIP (nvarchar) and CountOfCIP (int). A
// request that doesn't read tblEvent gets no rows.
//
//   mono SqlServerStandIn.exe <port> <tblEvent.csv>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        const byte PKT_BATCH = 0x01, PKT_RPC = 0x03, PKT_REPLY = 0x04, PKT_LOGIN7 = 0x10, PKT_PRELOGIN = 0x12;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };  // Latin1_General_CI_AS

        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <tblEvent.csv>");
                return 2;
            }
            TcpListener Listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            Listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}, tblEvent from {1}", args[0], args[1]);
            while (true)
            {
                TcpClient Client = Listener.AcceptTcpClient();
                // a request it can't answer ends that connection only
                new Thread(() => { try { Serve(Client, args[1]); } catch (Exception E) { Console.Error.WriteLine(E.Message); } })
                    { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient Client, string sCsvPath)
        {
            using (Client)
            using (NetworkStream Net = Client.GetStream())
            {
                bool bTds72 = true;
                byte Type;
                byte[] Msg;
                while ((Msg = ReadMessage(Net, out Type)) != null)
                {
                    if (Type == PKT_PRELOGIN)
                    {
                        Send(Net, PKT_REPLY, PreloginReply());
                    }
                    else if (Type == PKT_LOGIN7)
                    {
                        uint uVersion = BitConverter.ToUInt32(Msg, 4);
                        bTds72 = uVersion >= 0x72000000;
                        Send(Net, PKT_REPLY, LoginReply(uVersion, bTds72));
                    }
                    else if (Type == PKT_BATCH || Type == PKT_RPC)
                    {
                        var Params = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        // ALL_HEADERS comes first from TDS 7.2 on
                        int iAt = bTds72 ? BitConverter.ToInt32(Msg, 0) : 0;
                        string sStmt = (Type == PKT_BATCH) ? Encoding.Unicode.GetString(Msg, iAt, Msg.Length - iAt)
                                                           : ReadRpc(Msg, iAt, Params);
                        Send(Net, PKT_REPLY, ResultSet(Query(sStmt, Params, sCsvPath), bTds72));
                    }
                }
            }
        }

        // an RPC request (sp_executesql): its first parameter, the statement, is returned and the
        // named parameters after the declaration go into Params
        static string ReadRpc(byte[] Msg, int iAt, Dictionary<string, string> Params)
        {
            int iNameLength = BitConverter.ToUInt16(Msg, iAt);
            iAt += 2 + (iNameLength == 0xFFFF ? 2 : iNameLength * 2) + 2;   // procedure, option flags
            List<string> Values = new List<string>();
            while (iAt < Msg.Length)
            {
                int iLength = Msg[iAt++] * 2;
                string sName = Encoding.Unicode.GetString(Msg, iAt, iLength);
                iAt += iLength + 1;                                          // name, status flags
                string sValue = ReadNVarChar(Msg, ref iAt);
                if (Values.Count >= 2) Params[sName] = sValue;
                Values.Add(sValue);
            }
            return Values[0];
        }

        // an NVARCHAR parameter value (SqlClient sends strings so), null for NULL
        static string ReadNVarChar(byte[] Msg, ref int iAt)
        {
            if (Msg[iAt] != 0xE7)
                throw new NotSupportedException("parameter type 0x" + Msg[iAt].ToString("X2"));
            int iMaxLength = BitConverter.ToUInt16(Msg, iAt + 1);
            iAt += 8;                                                        // type, max length, collation
            MemoryStream Value = new MemoryStream();
            if (iMaxLength == 0xFFFF)
            {
                // nvarchar(max): the total length (all ones for NULL), then chunks up to a zero
                bool bNull = BitConverter.ToInt64(Msg, iAt) == -1;
                iAt += 8;
                for (int iChunk; (iChunk = BitConverter.ToInt32(Msg, iAt)) != 0; iAt += 4 + iChunk)
                    Value.Write(Msg, iAt + 4, iChunk);
                iAt += 4;
                if (bNull) return null;
            }
            else
            {
                int iLength = BitConverter.ToUInt16(Msg, iAt);
                iAt += 2;
                if (iLength == 0xFFFF) return null;
                Value.Write(Msg, iAt, iLength);
                iAt += iLength;
            }
            return Encoding.Unicode.GetString(Value.ToArray());
        }

        // the program's query over tblEvent: the CIP of each matching event and how often it came
        static List<KeyValuePair<string, int>> Query(string sStmt, Dictionary<string, string> Params, string sCsvPath)
        {
            if (sStmt.IndexOf("FROM tblEvent", StringComparison.OrdinalIgnoreCase) < 0)
                return new List<KeyValuePair<string, int>>();
            string[] sLines = File.ReadAllLines(sCsvPath).Where(l => l.Trim() != "").ToArray();
            List<string> Columns = sLines[0].Split(',').Select(c => c.Trim()).ToList();
            Func<string[], string, string> Col = (Fields, sColumn) => Fields[Columns.IndexOf(sColumn)].Trim();

            DateTime dtStart = ToDate(Params["@TargetStartDate"]), dtEnd = ToDate(Params["@TargetEndDate"]);
            string sDirection = Params["@Direction"].Trim();
            string sSource = Regex.Match(sStmt, @"fldEventSource\s*=\s*'([^']*)'", RegexOptions.IgnoreCase).Groups[1].Value;
            var EventPatterns = Regex.Matches(sStmt, @"fldEvent\s+Like\s+'([^']*)'", RegexOptions.IgnoreCase)
                .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
            // (column, parameter) of each "column Like @parameter"
            var ParamLikes = Regex.Matches(sStmt, @"(\w+)\s+Like\s+(@\w+)", RegexOptions.IgnoreCase)
                .Cast<Match>().Select(m => new[] { m.Groups[1].Value, m.Groups[2].Value }).ToList();
            int iTop = int.Parse(Regex.Match(sStmt, @"TOP\s+(\d+)", RegexOptions.IgnoreCase).Groups[1].Value);

            return sLines.Skip(1).Select(l => l.Split(','))
                .Where(f => { DateTime dtEvent = ToDate(Col(f, "fld_EventDateOnly")); return dtEvent >= dtStart && dtEvent <= dtEnd; })
                .Where(f => Col(f, "fld_EventDirection") == sDirection)
                .Where(f => string.Equals(Col(f, "fldEventSource"), sSource, StringComparison.OrdinalIgnoreCase))
                .Where(f => EventPatterns.Any(p => Like(Col(f, "fldEvent"), p)))
                .Where(f => ParamLikes.All(pl => Like(Col(f, pl[0]), Params[pl[1]])))
                .GroupBy(f => Col(f, "fld_EventCIP"))
                .Select(g => new KeyValuePair<string, int>(g.Key, g.Count()))
                .OrderByDescending(kv => kv.Value)
                .Take(iTop)
                .ToList();
        }

        // as SQL Server converts text to datetime: '' is 1900-01-01
        static DateTime ToDate(string sDate)
        {
            return sDate.Trim() == "" ? new DateTime(1900, 1, 1) : DateTime.Parse(sDate, CultureInfo.InvariantCulture);
        }

        // SQL LIKE with % as the wildcard, ignoring case
        static bool Like(string sText, string sPattern)
        {
            string sRegex = string.Join(".*", sPattern.Split('%').Select(Regex.Escape));
            return Regex.IsMatch(sText, "^" + sRegex + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        // the payload of one whole message (its packets joined), or null at the end of the stream
        static byte[] ReadMessage(Stream Net, out byte Type)
        {
            MemoryStream Payload = new MemoryStream();
            byte[] Header = new byte[8];
            Type = 0;
            do
            {
                if (!ReadFully(Net, Header, 8)) return null;
                Type = Header[0];
                byte[] Body = new byte[((Header[2] << 8) | Header[3]) - 8];
                if (!ReadFully(Net, Body, Body.Length)) return null;
                Payload.Write(Body, 0, Body.Length);
            } while ((Header[1] & 0x01) == 0);
            return Payload.ToArray();
        }

        static bool ReadFully(Stream Net, byte[] Buf, int iCount)
        {
            for (int iDone = 0, iRead; iDone < iCount; iDone += iRead)
            {
                iRead = Net.Read(Buf, iDone, iCount - iDone);
                if (iRead <= 0) return false;
            }
            return true;
        }

        // sends Payload as one message in packets of at most 4096 bytes
        static void Send(Stream Net, byte Type, byte[] Payload)
        {
            int iOffset = 0;
            byte bPacketID = 1;
            do
            {
                int iChunk = Math.Min(4096 - 8, Payload.Length - iOffset);
                bool bLast = iOffset + iChunk == Payload.Length;
                int iLength = iChunk + 8;
                byte[] Header = { Type, (byte)(bLast ? 1 : 0), (byte)(iLength >> 8), (byte)iLength, 0, 0, bPacketID++, 0 };
                Net.Write(Header, 0, 8);
                Net.Write(Payload, iOffset, iChunk);
                iOffset += iChunk;
            } while (iOffset < Payload.Length);
            Net.Flush();
        }

        static byte[] PreloginReply()
        {
            // VERSION at offset 11 (6 bytes), ENCRYPTION at offset 17 (1 byte), terminator
            return new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF,
                                14, 0, 0, 0, 0, 0,   // server version 14.0.0.0
                                0x02 };              // ENCRYPT_NOT_SUP
        }

        static byte[] LoginReply(uint uClientVersion, bool bTds72)
        {
            Tokens T = new Tokens();
            T.EnvChange(1, T.BVarChar("PraetorLog"), T.BVarChar("master"));
            T.EnvChange(4, T.BVarChar("4096"), T.BVarChar("4096"));
            List<byte> Coll = new List<byte> { 5 };
            Coll.AddRange(Collation);
            T.EnvChange(7, Coll.ToArray(), new byte[] { 0 });

            // LOGINACK: the TDS version (7.4 at most) is sent most significant byte first
            uint uVersion = Math.Min(uClientVersion, 0x74000004u);
            List<byte> Ack = new List<byte> { 1, (byte)(uVersion >> 24), (byte)(uVersion >> 16), (byte)(uVersion >> 8), (byte)uVersion };
            Ack.AddRange(T.BVarChar("Microsoft SQL Server"));
            Ack.AddRange(new byte[] { 14, 0, 0, 0 });
            T.Add(0xAD);
            T.UShort(Ack.Count);
            T.AddRange(Ack);
            T.Done(0, 0, bTds72);
            return T.ToArray();
        }

        static byte[] ResultSet(List<KeyValuePair<string, int>> Rows, bool bTds72)
        {
            Tokens T = new Tokens();
            T.Add(0x81);                 // COLMETADATA
            T.UShort(2);
            T.UserTypeAndFlags(bTds72);
            T.Add(0xE7);                 // NVARCHAR(50)
            T.UShort(100);
            T.AddRange(Collation);
            T.AddRange(T.BVarChar("fld_EventCIP"));
            T.UserTypeAndFlags(bTds72);
            T.Add(0x26);                 // INTN(4)
            T.Add(4);
            T.AddRange(T.BVarChar("CountOfCIP"));

            foreach (KeyValuePair<string, int> Row in Rows)
            {
                byte[] bIP = Encoding.Unicode.GetBytes(Row.Key);
                T.Add(0xD1);             // ROW
                T.UShort(bIP.Length);
                T.AddRange(bIP);
                T.Add(4);
                T.AddRange(BitConverter.GetBytes(Row.Value));
            }
            T.Done(0x10, Rows.Count, bTds72);  // DONE_COUNT
            return T.ToArray();
        }

        class Tokens : List<byte>
        {
            public void UShort(int iValue)
            {
                Add((byte)iValue);
                Add((byte)(iValue >> 8));
            }

            public byte[] BVarChar(string sText)
            {
                List<byte> Bytes = new List<byte> { (byte)sText.Length };
                Bytes.AddRange(Encoding.Unicode.GetBytes(sText));
                return Bytes.ToArray();
            }

            public void EnvChange(byte bType, byte[] NewValue, byte[] OldValue)
            {
                Add(0xE3);
                UShort(1 + NewValue.Length + OldValue.Length);
                Add(bType);
                AddRange(NewValue);
                AddRange(OldValue);
            }

            // the row count is 8 bytes from TDS 7.2 on, 4 before
            public void Done(int iStatus, long lRows, bool bTds72)
            {
                Add(0xFD);
                UShort(iStatus);
                UShort(0xC1);            // the current command: SELECT
                AddRange(bTds72 ? BitConverter.GetBytes(lRows) : BitConverter.GetBytes((int)lRows));
            }

            // a column's user type (4 bytes from TDS 7.2 on, 2 before) and flags (nullable)
            public void UserTypeAndFlags(bool bTds72)
            {
                AddRange(new byte[bTds72 ? 4 : 2]);
                UShort(1);
            }
        }
    }
}
