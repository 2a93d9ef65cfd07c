using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Models;

namespace Activation
{
    /// <summary>
    /// One keep-alive cycle: a Wake-on-LAN magic packet for each monitored host, sent only to the
    /// host's own addresses: the broadcast address of an address monitor, the resolved address of a
    /// name monitor. The packet needs the host's hardware address, which is learned while the host
    /// is up and remembered for when it has fallen asleep.
    /// </summary>
    internal class KeepAliveTask
    {
        private const int WakeOnLanPort = 9;

        private readonly Dictionary<string, byte[]> hardwareAddresses = new Dictionary<string, byte[]>();

        internal void Run()
        {
            List<AddressPair> addresses;
            List<string> hostNames;
            lock (PowerScheduler.StateLock)
            {
                addresses = new List<AddressPair>(PowerScheduler.Display.Addresses);
                hostNames = new List<string>(PowerScheduler.Display.HostNames);
            }
            foreach (AddressPair pair in addresses)
            {
                SendMagicPacket(pair.Address, pair.Broadcast);
            }
            foreach (string hostName in hostNames)
            {
                HostAddressCache.ResolveHost(hostName);
                if (IPAddress.TryParse(HostAddressCache.GetFirstAddress(hostName), out var address))
                {
                    SendMagicPacket(address, address);
                }
            }
        }

        /// <summary>
        /// The magic packet is six 0xFF bytes and then the host's hardware address sixteen times.
        /// Nothing is sent for a host whose hardware address was never learned.
        /// </summary>
        private void SendMagicPacket(IPAddress host, IPAddress destination)
        {
            byte[] hardwareAddress = AddressResolution.GetHardwareAddress(host);
            if (hardwareAddress != null)
            {
                hardwareAddresses[host.ToString()] = hardwareAddress;
            }
            else if (!hardwareAddresses.TryGetValue(host.ToString(), out hardwareAddress))
            {
                return;
            }
            byte[] packet = new byte[6 + 16 * hardwareAddress.Length];
            for (int i = 0; i < packet.Length; i++)
            {
                packet[i] = i < 6 ? (byte)0xFF : hardwareAddress[(i - 6) % hardwareAddress.Length];
            }
            using (UdpClient client = new UdpClient(destination.AddressFamily))
            {
                client.EnableBroadcast = true;
                client.Send(packet, packet.Length, new IPEndPoint(destination, WakeOnLanPort));
            }
        }
    }
}
