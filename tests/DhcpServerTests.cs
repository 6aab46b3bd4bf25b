/*
 * Drives the built SmallDHCPServerC.exe under mono from outside: one test leases addresses to a
 * busybox client and checks the address and netmask offered per MAC, the other checks that bad
 * arguments give the usage text and exit code 1. Both need ip, mono and busybox on the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the server in a network namespace of its own and busybox udhcpc in another, joined by
    /// a veth pair, so that it never answers on this machine's network.
    /// </summary>
    public class DhcpServerTests
    {
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SmallDHCPServerC.exe");

        static Process Start(string file, string args)
        {
            return Process.Start(new ProcessStartInfo(file, args)
            {
                UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
            });
        }

        /// <summary>
        /// Standard error is read asynchronously while standard output is read to its end, so a
        /// child filling the error pipe cannot stall; the result is output then errors.
        /// </summary>
        static string Run(string file, string args, out int exitCode)
        {
            using (Process p = Start(file, args))
            {
                string err = p.StandardError.ReadToEndAsync().Result;
                string output = p.StandardOutput.ReadToEnd() + err;
                p.WaitForExit();
                exitCode = p.ExitCode;
                return output;
            }
        }

        static void Ip(string args)
        {
            int rc;
            string output = Run("ip", args, out rc);
            Assert.True(rc == 0, "ip " + args + ": " + output);
        }

        [Fact]
        public void ServerLeasesTheNextFreeAddressOfThePoolWithTheNetmaskAndKeepsItForItsMac()
        {
            // The process id makes the namespace and interface names unique to this run.
            string id = Process.GetCurrentProcess().Id.ToString();
            string srv = "dhcps" + id, cli = "dhcpc" + id, script = Path.GetTempFileName();
            // udhcpc calls this script with bound once it has a lease, and the script prints its
            // address and subnet for the asserts to find.
            File.WriteAllText(script, "#!/bin/sh\n[ \"$1\" = bound ] && echo \"LEASE $ip $subnet\"\nexit 0\n");
            Process server = null;
            try
            {
                Ip("netns add " + srv);
                Ip("netns add " + cli);
                Ip("link add vs" + id + " netns " + srv + " type veth peer name vc" + id + " netns " + cli);
                Ip("-n " + srv + " addr add 10.200.0.1/24 dev vs" + id);
                Ip("-n " + srv + " link set vs" + id + " up");
                Ip("-n " + srv + " link set lo up");
                // A fixed MAC keeps the client known to the server between runs of udhcpc.
                Ip("-n " + cli + " link set vc" + id + " address 02:00:00:00:00:01 up");
                int rc;
                Run("chmod", "+x " + script, out rc);

                // The pool starts at the server's own address, which answers the ping probe.
                server = Start("ip", "netns exec " + srv + " mono " + Exe + " 10.200.0.1 10.200.0.1 10.200.0.9 255.255.255.0");
                // busybox udhcpc: -n fails when no lease comes, -q quits once bound, -f stays in
                // the foreground, -t 5 tries five times, -s names the script.
                string udhcpc = "netns exec " + cli + " busybox udhcpc -i vc" + id + " -n -q -f -t 5 -s " + script;
                string lease = Run("ip", udhcpc, out rc);

                // Address .1 is skipped, so the first lease is .2 with the /24 mask.
                Assert.Contains("LEASE 10.200.0.2 255.255.255.0", lease);
                Assert.Equal(0, rc);

                // Another Mac asks before the first one has taken its address up, so no ping answers for it.
                Ip("-n " + cli + " link set vc" + id + " address 02:00:00:00:00:02");
                Assert.Contains("LEASE 10.200.0.3 ", Run("ip", udhcpc, out rc));

                // The first Mac, now answering pings on its address, asks again and keeps it.
                Ip("-n " + cli + " link set vc" + id + " address 02:00:00:00:00:01");
                Ip("-n " + cli + " addr add 10.200.0.2/24 dev vc" + id);
                Run("ip", "netns exec " + cli + " busybox ping -c 1 -W 1 10.200.0.1", out rc);
                Assert.Contains("LEASE 10.200.0.2 ", Run("ip", udhcpc + " -r 10.200.0.2", out rc));
            }
            finally
            {
                if (server != null && !server.HasExited) server.Kill();
                // Exit codes are ignored here, so cleanup goes on after a failure.
                Run("ip", "netns del " + srv, out int rc1);
                Run("ip", "netns del " + cli, out int rc2);
                File.Delete(script);
            }
            // Read after the kill, the server's whole standard output must record the lease of .2
            // to a MAC.
            Assert.Contains("IP 10.200.0.2 assigned to Mac: ", server.StandardOutput.ReadToEnd());
        }

        [Fact]
        public void MissingOrMalformedArgumentsPrintTheUsageAndFail()
        {
            int rc;
            Assert.Contains("usage:", Run("mono", Exe + " 10.200.0.1 10.200.0.1", out rc));
            Assert.Equal(1, rc);
            // A fourth argument that fails to parse as an address is rejected like a missing one.
            Assert.Contains("usage:", Run("mono", Exe + " 10.200.0.1 10.200.0.1 10.200.0.x 255.255.255.0", out rc));
            Assert.Equal(1, rc);
        }
    }
}
