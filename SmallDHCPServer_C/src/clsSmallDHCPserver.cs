/*
 * Hands out IPv4 addresses for a DHCP server and builds its replies. start_cDhcp creates a clsDHCP
 * on AdapterIP, attaches cDhcp_Announced and cDhcp_Request to its events, and runs its
 * StartDHCPServer on a separate thread. Each handler reuses the address already in Leases for that
 * Mac, or asks GetIPAdd for one. It then records the address, fills the reply with the public
 * settings and sends a DHCPOFFER or a DHCPACK. GetIPAdd walks upward from startIP and skips any
 * address that is already leased or answers a ping.
 */
using System;
using System.Threading;
using System.Net;
using System.Net.NetworkInformation;

namespace SmallDHCPServer_C
{
    public class clsSmallDHCPserver
    {
        /// <summary>
        /// Static, so these two flags control the output of every instance; see DebugPrint and
        /// LogPrint for how they combine.
        /// </summary>
        public static bool DebLog = false;
        public static bool DebLogWin = true;
        private clsDHCP cDhcp;
        System.Threading.Thread dHCPThread;
        // The address offered or assigned to each Mac, so that it keeps it and no other Mac gets it.
        System.Collections.Generic.Dictionary<string, string> Leases = new System.Collections.Generic.Dictionary<string, string>();


        /// <summary>
        /// startIP and NumberOfIPAddressesInPool set the search range of GetIPAdd, and the other
        /// settings are copied into each reply. All of them are read when a reply is built, so they
        /// must be set before clients arrive. AdapterIP must be set before start_cDhcp.
        /// </summary>
        public string startIP = null;
        public string endIP = null;
        public string AdapterIP = null;
        public string NetMask = null;
        public string HttpProxyURL = null;
        public UInt32 NumberOfIPAddressesInPool = 0;

        const string ServerNameS = "DHCP Server";
        /// <summary>
        /// 48 hours × 3600 s = 172800 s.
        /// </summary>
        const int LeaseTmInSeconds = 172800;


        /// <summary>
        /// Prints only when DebLog is true and DebLogWin is false.
        /// </summary>
        public static void DebugPrint(string outS)
        {
            if ((DebLog) && (!DebLogWin))  Console.WriteLine("[DEB] " + outS);
        }

        /// <summary>
        /// Stays silent only when DebLogWin is true and DebLog is false, which is the default.
        /// </summary>
        public static void LogPrint(string outS)
        {
            if ((!DebLogWin) || (DebLog)) Console.WriteLine("[LOG] " + outS);

        }




        /// <summary>
        /// Any exception, such as a bad address or a failed ping, counts as not alive, so GetIPAdd
        /// takes that address as free.
        /// </summary>
        public static bool CheckAlive(string IpAdd)
        {
            Ping pingSender = new Ping();
            IPAddress adr;
            PingReply pingResp;
            try
            {
                adr = System.Net.IPAddress.Parse(IpAdd);
                // The second argument is the timeout in milliseconds, so each probed address costs
                // up to 100 ms.
                pingResp = pingSender.Send(adr, 100);

                // Any status other than Success, including a timeout, returns false, and the
                // address is treated as free.
                if ((pingResp.Status == IPStatus.Success))
                {
                    if (DebLog) DebugPrint("CheckAlive(): pingResp Address:        " + pingResp.Address.ToString());
                    if (DebLog) DebugPrint("CheckAlive(): pingResp RoundTrip time: " + pingResp.RoundtripTime.ToString());
                    if (DebLog) DebugPrint("CheckAlive(): pingResp Time to live:   " + pingResp.Options.Ttl.ToString());
                    if (DebLog) DebugPrint("CheckAlive(): pingResp Don't fragment: " + pingResp.Options.DontFragment.ToString());
                    if (DebLog) DebugPrint("CheckAlive(): pingResp Buffer size:    " + pingResp.Buffer.Length.ToString());

                    return true;
                }
                else
                {
                    if (DebLog) DebugPrint("CheckAlive(): pingResp none -Status: " + pingResp.Status.ToString());
                    return false;
                }
            }
            catch (Exception Exc)
            {
                LogPrint("EXC:CheckAlive():EXIT " + Exc.Message);
                return false;
            }

            finally
            {
                pingSender.Dispose(); pingSender = null;
                adr = null;
                pingResp = null;
            }
        }

        //---------------------------------------------------------------------------
        public static UInt32 IPAddressToLongBackwards(string IPAddr)
        {
            byte[] byteIP = IPAddress.Parse(IPAddr).GetAddressBytes();
            return ((UInt32)byteIP[0] << 24) +
                   ((UInt32)byteIP[1] << 16) +
                   ((UInt32)byteIP[2] << 8) +
                   (UInt32)byteIP[3];
        }

        /// <summary>
        /// Returns the first address from startIP upward that is neither in Leases nor answering a
        /// ping, or null when none is found. It probes at most NumberOfIPAddressesInPool addresses
        /// and does not read endIP.
        /// </summary>
        private string GetIPAdd()
        {
            System.Net.IPAddress IP = new System.Net.IPAddress(0xDD);
            UInt32 IPaslongBackwards;
            // One more than the pool size because ii is decremented before each probe.
            UInt32 ii = NumberOfIPAddressesInPool + 1;
            byte[] TestIPba = new byte[4];

            try
            {
                IPaslongBackwards = IPAddressToLongBackwards(startIP);
                //-1, da nachher ja sofort +1 gemacht wird.
                IPaslongBackwards--;
                do
                {
                    ii--;
                    if (ii == 0)
                    {
                        LogPrint("GetIPAdd():EXIT fail: no free IP-address found (start=" + startIP + ",last=" + IP + ")");
                        return null;
                    }

                    IPaslongBackwards++;

                    TestIPba[0] = 0;
                    TestIPba[1] = 0;
                    TestIPba[2] = 0;

                    // Unpacks the number back into network byte order, the reverse of
                    // IPAddressToLongBackwards.
                    TestIPba[3] = (byte)(IPaslongBackwards);
                    TestIPba[2] = (byte)(IPaslongBackwards >> 8);
                    TestIPba[1] = (byte)(IPaslongBackwards >> 16);
                    TestIPba[0] = (byte)(IPaslongBackwards >> 24);

                    IP = new System.Net.IPAddress(TestIPba);

                } while (Leases.ContainsValue(IP.ToString()) || CheckAlive(IP.ToString()));

                if (DebLog) DebugPrint("GetIPAdd():EXIT " + IP.ToString());

                return (IP.ToString());
            }

            catch (Exception Exc)
            {
                LogPrint("EXC:GetIPAdd():EXIT " + Exc.Message);
                return null;
            }
        }

        public void cDhcp_Announced(cDHCPStruct d_DHCP, string MacId)
        {
            string outs = string.Empty;

            if (DebLog) DebugPrint("cDhcp_Announced():ENTER [MacId=" + MacId + "]");

            d_DHCP.clear_dData();
            // Reusing the stored address means repeated DISCOVERs from one Mac never use up more
            // of the pool.
            d_DHCP.dData.IPAddr = Leases.ContainsKey(MacId) ? Leases[MacId] : GetIPAdd();
            // With no free address, no offer is sent and the client gets no reply.
            if (d_DHCP.dData.IPAddr == null) { LogPrint("cDhcp_Announced():EXIT no free IP-address found"); return; }
            // Recorded before the offer goes out, so the REQUEST that follows finds the same
            // address and GetIPAdd skips it for other Macs.
            Leases[MacId] = d_DHCP.dData.IPAddr;
            d_DHCP.dData.SubMask = NetMask;
            d_DHCP.dData.LeaseTime = LeaseTmInSeconds;
            d_DHCP.dData.ServerName = ServerNameS;
            d_DHCP.dData.MyIP = AdapterIP;
            d_DHCP.dData.HttpProxyURL = HttpProxyURL;
            outs = "IP discover for Mac: " + MacId;
            // The reply reuses the incoming d_DHCP, whose dData was cleared and refilled above.
            cDhcp.SendDHCPMessage(DHCPMsgType.DHCPOFFER, d_DHCP);
            if (DebLog) DebugPrint("cDhcp_Announced():EXIT " + outs);
        }

        public void cDhcp_Request(cDHCPStruct d_DHCP, string MacId)
        {
            string outs = string.Empty;

            if (DebLog) DebugPrint("cDhcp_Request():ENTER [MacId=" + MacId + "]");

            d_DHCP.clear_dData();
            // A Mac that was offered or assigned an address before gets the same one again.
            d_DHCP.dData.IPAddr = Leases.ContainsKey(MacId) ? Leases[MacId] : GetIPAdd();
            if (d_DHCP.dData.IPAddr == null) { LogPrint("cDhcp_Request():EXIT no free IP-address found"); return; }
            // Also stores addresses first handed out here, so a REQUEST with no earlier DISCOVER
            // still reserves its address.
            Leases[MacId] = d_DHCP.dData.IPAddr;
            d_DHCP.dData.SubMask = NetMask;
            d_DHCP.dData.LeaseTime = LeaseTmInSeconds;
            d_DHCP.dData.ServerName = ServerNameS;
            d_DHCP.dData.MyIP = AdapterIP;
            d_DHCP.dData.HttpProxyURL = HttpProxyURL;
            
            // Sends the ACK with the same fields as the offer in cDhcp_Announced, so both replies
            // state the same terms.
            cDhcp.SendDHCPMessage(DHCPMsgType.DHCPACK, d_DHCP);
            outs = "IP " + d_DHCP.dData.IPAddr + " assigned to Mac: " + MacId;
            LogPrint("cDhcp_Request(): EXIT - " + outs);
        }



        public void start_cDhcp()
        {
            if (DebLog) DebugPrint("start_cDhcp():ENTER");

            // AdapterIP is read only here, so changing it later has no effect on the running
            // server.
            cDhcp = new clsDHCP(AdapterIP);
            // Handlers are attached before the server thread starts.
            cDhcp.Announced += new clsDHCP.AnnouncedEventHandler(cDhcp_Announced);
            cDhcp.Request += new clsDHCP.RequestEventHandler(cDhcp_Request);

            // StartDHCPServer runs on this new thread, so start_cDhcp returns at once and does not
            // wait for the server.
            dHCPThread = new System.Threading.Thread(cDhcp.StartDHCPServer);
            dHCPThread.Start();
        }


        /// <summary>
        /// Shows only that start_cDhcp was called, not that the server thread is still alive.
        /// </summary>
        public bool isRunning_cDhcp()
        {
            if (cDhcp == null) return false;
            return true;
        }




    }
}
