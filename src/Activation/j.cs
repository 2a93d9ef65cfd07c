using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace Activation
{
    /// <summary>
    /// Hardware id of the oldest licences: the physical address of the first network adapter that
    /// is up and not a loopback.
    /// </summary>
    internal static class j
    {
        /// <summary>
        /// Falls back to the machine name, so the id is never empty.
        /// </summary>
        internal static string hu()
        {
            try
            {
                foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (adapter.OperationalStatus == OperationalStatus.Up && adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        string address = adapter.GetPhysicalAddress().ToString();
                        if (!string.IsNullOrEmpty(address) && address.Any(c => c != '0'))
                        {
                            return address;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return Environment.MachineName;
        }
    }
}
