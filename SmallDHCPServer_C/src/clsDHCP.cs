using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SmallDHCPServer_C
{
    /// <summary>
    /// DHCP message types, option 53 (RFC 2132).
    /// </summary>
    public enum DHCPMsgType
    {
        DHCPDISCOVER = 1,
        DHCPOFFER = 2,
        DHCPREQUEST = 3,
        DHCPDECLINE = 4,
        DHCPACK = 5,
        DHCPNAK = 6,
        DHCPRELEASE = 7,
        DHCPINFORM = 8
    }

    /// <summary>
    /// A received BOOTREQUEST and the data of the answer to it.
    /// </summary>
    public class cDHCPStruct
    {
        public class DHCPData
        {
            public string IPAddr;
            public string SubMask;
            public UInt32 LeaseTime;
            public string ServerName;
            public string MyIP;
            public string HttpProxyURL;
        }

        public byte[] dRequest;
        public DHCPData dData = new DHCPData();

        public cDHCPStruct(byte[] Request)
        {
            dRequest = Request;
        }

        public void clear_dData()
        {
            dData = new DHCPData();
        }
    }

    /// <summary>
    /// The DHCP protocol (RFC 2131/2132): receives on UDP port 67 and answers to port 68.
    /// </summary>
    public class clsDHCP
    {
        public delegate void AnnouncedEventHandler(cDHCPStruct d_DHCP, string MacId);
        public delegate void RequestEventHandler(cDHCPStruct d_DHCP, string MacId);
        public event AnnouncedEventHandler Announced;
        public event RequestEventHandler Request;

        const int ServerPort = 67;
        const int ClientPort = 68;
        // The options follow the fixed BOOTP header and its magic cookie.
        const int OptionsStart = 240;
        static readonly byte[] MagicCookie = { 99, 130, 83, 99 };

        private string AdapterIP;

        public clsDHCP(string AdapterIP)
        {
            this.AdapterIP = AdapterIP;
        }

        /// <summary>
        /// The server thread's loop. On Linux a socket bound to one address gets no broadcasts,
        /// so port 67 of every address is read.
        /// </summary>
        public void StartDHCPServer()
        {
            UdpClient udp = new UdpClient();
            IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);

            udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            udp.Client.Bind(new IPEndPoint(IPAddress.Any, ServerPort));
            clsSmallDHCPserver.LogPrint("StartDHCPServer(): listening on port " + ServerPort + " for adapter " + AdapterIP);
            while (true)
            {
                try
                {
                    byte[] msg = udp.Receive(ref remote);
                    // op 1 is BOOTREQUEST; anything shorter than the header with its cookie is no DHCP message.
                    if (msg.Length <= OptionsStart || msg[0] != 1 || msg[236] != MagicCookie[0] || msg[237] != MagicCookie[1] ||
                        msg[238] != MagicCookie[2] || msg[239] != MagicCookie[3]) continue;

                    string MacId = BitConverter.ToString(msg, 28, Math.Min((int)msg[2], 16));
                    byte[] type = GetOption(msg, 53);
                    if (type == null) continue;
                    if (clsSmallDHCPserver.DebLog) clsSmallDHCPserver.DebugPrint("StartDHCPServer(): " + (DHCPMsgType)type[0] + " from " + MacId);

                    if (type[0] == (byte)DHCPMsgType.DHCPDISCOVER && Announced != null) Announced(new cDHCPStruct(msg), MacId);
                    if (type[0] == (byte)DHCPMsgType.DHCPREQUEST && Request != null) Request(new cDHCPStruct(msg), MacId);
                }
                catch (Exception Exc)
                {
                    clsSmallDHCPserver.LogPrint("EXC:StartDHCPServer(): " + Exc.Message);
                }
            }
        }

        /// <summary>
        /// Returns the data of option Code, or null when the message lacks it.
        /// </summary>
        private static byte[] GetOption(byte[] msg, byte Code)
        {
            int i = OptionsStart;
            while (i < msg.Length && msg[i] != 255)
            {
                // Option 0 is a single pad byte without a length.
                if (msg[i] == 0) { i++; continue; }
                if (i + 1 >= msg.Length || i + 2 + msg[i + 1] > msg.Length) return null;
                if (msg[i] == Code)
                {
                    byte[] data = new byte[msg[i + 1]];
                    Array.Copy(msg, i + 2, data, 0, data.Length);
                    return data;
                }
                i += 2 + msg[i + 1];
            }
            return null;
        }

        private static int AddOption(byte[] msg, int pos, byte Code, byte[] data)
        {
            msg[pos] = Code;
            msg[pos + 1] = (byte)data.Length;
            Array.Copy(data, 0, msg, pos + 2, data.Length);
            return pos + 2 + data.Length;
        }

        /// <summary>
        /// Answers the client of dDHCP's request with a BOOTREPLY of type MsgType holding dDHCP.dData.
        /// It is sent from AdapterIP to 255.255.255.255, so it leaves through that adapter only.
        /// </summary>
        public void SendDHCPMessage(DHCPMsgType MsgType, cDHCPStruct dDHCP)
        {
            byte[] req = dDHCP.dRequest;
            byte[] msg = new byte[576];
            byte[] proxy = Encoding.ASCII.GetBytes(dDHCP.dData.HttpProxyURL ?? "");
            int pos;

            try
            {
                msg[0] = 2;                                     // op BOOTREPLY
                Array.Copy(req, 1, msg, 1, 2);                  // htype, hlen
                Array.Copy(req, 4, msg, 4, 4);                  // xid
                Array.Copy(req, 10, msg, 10, 2);                // flags
                Array.Copy(IPAddress.Parse(dDHCP.dData.IPAddr).GetAddressBytes(), 0, msg, 16, 4);    // yiaddr
                Array.Copy(req, 24, msg, 24, 4 + 16);           // giaddr, chaddr
                byte[] sname = Encoding.ASCII.GetBytes(dDHCP.dData.ServerName ?? "");
                Array.Copy(sname, 0, msg, 44, Math.Min(sname.Length, 63));
                Array.Copy(MagicCookie, 0, msg, 236, 4);

                pos = AddOption(msg, OptionsStart, 53, new byte[] { (byte)MsgType });
                pos = AddOption(msg, pos, 54, IPAddress.Parse(dDHCP.dData.MyIP).GetAddressBytes());
                pos = AddOption(msg, pos, 51, new byte[] { (byte)(dDHCP.dData.LeaseTime >> 24), (byte)(dDHCP.dData.LeaseTime >> 16),
                                                           (byte)(dDHCP.dData.LeaseTime >> 8), (byte)dDHCP.dData.LeaseTime });
                pos = AddOption(msg, pos, 1, IPAddress.Parse(dDHCP.dData.SubMask).GetAddressBytes());
                if (proxy.Length > 0) pos = AddOption(msg, pos, 252, proxy);
                msg[pos] = 255;

                using (UdpClient udp = new UdpClient())
                {
                    udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    udp.Client.Bind(new IPEndPoint(IPAddress.Parse(AdapterIP), ServerPort));
                    udp.EnableBroadcast = true;
                    udp.Send(msg, msg.Length, new IPEndPoint(IPAddress.Broadcast, ClientPort));
                }
                if (clsSmallDHCPserver.DebLog) clsSmallDHCPserver.DebugPrint("SendDHCPMessage(): " + MsgType + " " + dDHCP.dData.IPAddr);
            }
            catch (Exception Exc)
            {
                clsSmallDHCPserver.LogPrint("EXC:SendDHCPMessage():EXIT " + Exc.Message);
            }
        }
    }
}
