// Stand-in for iphlpapi's SendARP (the Windows lookup of a host's hardware address through ARP). It answers from
// the kernel's ARP cache, /proc/net/arp, where complete entries have flags other than 0x0; a loopback address
// belongs to the loopback device, whose hardware address is all zeros. null when the host is not known.
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace Activation
{
    internal static class AddressResolution
    {
        internal static byte[] GetHardwareAddress(IPAddress address)
        {
            if (IPAddress.IsLoopback(address))
            {
                return new byte[6];
            }
            foreach (string line in File.ReadLines("/proc/net/arp").Skip(1))
            {
                string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length > 3 && fields[0] == address.ToString() && fields[2] != "0x0")
                {
                    return fields[3].Split(':').Select(part => Convert.ToByte(part, 16)).ToArray();
                }
            }
            return null;
        }
    }
}
