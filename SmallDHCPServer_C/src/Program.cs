/*
 * Checks the command line, copies the adapter address, pool bounds, netmask and optional proxy URL
 * into a clsSmallDHCPserver, sizes its pool and starts it; bad arguments print the usage to
 * standard error and return exit code 1.
 */
using System;
using System.Net;

namespace SmallDHCPServer_C
{
    class Program
    {
        /// <summary>
        /// Starts the server on one adapter: AdapterIP StartIP EndIP NetMask [HttpProxyURL].
        /// </summary>
        static int Main(string[] args)
        {
            IPAddress adr;

            // The || chain short-circuits, so args[1] to args[3] are only read once at least four
            // arguments are known to exist.
            if (args.Length < 4 || args.Length > 5 || !Array.TrueForAll(new[] { args[0], args[1], args[2], args[3] }, s => IPAddress.TryParse(s, out adr))
                || clsSmallDHCPserver.IPAddressToLongBackwards(args[2]) < clsSmallDHCPserver.IPAddressToLongBackwards(args[1]))
            {
                Console.Error.WriteLine("usage: SmallDHCPServerC.exe AdapterIP StartIP EndIP NetMask [HttpProxyURL]");
                Console.Error.WriteLine("  e.g. SmallDHCPServerC.exe 192.168.5.1 192.168.5.1 192.168.5.20 255.255.255.0");
                return 1;
            }

            clsSmallDHCPserver server = new clsSmallDHCPserver();
            server.AdapterIP = args[0];
            server.startIP = args[1];
            server.endIP = args[2];
            server.NetMask = args[3];
            if (args.Length == 5) server.HttpProxyURL = args[4];
            // Both bounds are in the pool: if IPAddressToLongBackwards gives values 19 apart for
            // them, the pool holds 20 addresses.
            server.NumberOfIPAddressesInPool = clsSmallDHCPserver.IPAddressToLongBackwards(server.endIP) -
                                               clsSmallDHCPserver.IPAddressToLongBackwards(server.startIP) + 1;
            clsSmallDHCPserver.DebLogWin = false;
            server.start_cDhcp();
            return 0;
        }
    }
}
