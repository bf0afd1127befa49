// Stand-in for the SQL Server that holds the Praetor log, which can't be had here. It speaks just
// enough TDS (the SQL Server wire protocol) on a loopback port for System.Data.SqlClient: it
// answers PRELOGIN (no encryption), accepts any SQL login (LOGINACK, ENVCHANGE for the database,
// the packet size and the collation, DONE), and answers every SQL batch or RPC request with one
// result set, columns fld_EventCIP (nvarchar) and CountOfCIP (int), whose rows come from a CSV
// file of "ip,count" lines.
//
//   mono SqlServerStandIn.exe <port> <rows.csv>
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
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
                Console.Error.WriteLine("usage: SqlServerStandIn <port> <rows.csv>");
                return 2;
            }
            TcpListener Listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            Listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:{0}, rows from {1}", args[0], args[1]);
            while (true)
            {
                TcpClient Client = Listener.AcceptTcpClient();
                new Thread(() => Serve(Client, args[1])) { IsBackground = true }.Start();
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
                        Send(Net, PKT_REPLY, ResultSet(File.ReadAllLines(sCsvPath), bTds72));
                    }
                }
            }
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

        static byte[] ResultSet(string[] sLines, bool bTds72)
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

            int iRows = 0;
            foreach (string sLine in sLines)
            {
                string[] sFieldArr = sLine.Split(',');
                if (sFieldArr.Length != 2 || sLine.Trim().StartsWith("#")) continue;
                byte[] bIP = Encoding.Unicode.GetBytes(sFieldArr[0].Trim());
                T.Add(0xD1);             // ROW
                T.UShort(bIP.Length);
                T.AddRange(bIP);
                T.Add(4);
                T.AddRange(BitConverter.GetBytes(int.Parse(sFieldArr[1].Trim())));
                iRows++;
            }
            T.Done(0x10, iRows, bTds72);  // DONE_COUNT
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
