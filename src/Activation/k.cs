using System;
using System.Security.Cryptography;
using System.Text;

namespace Activation
{
    /// <summary>
    /// Hardware id of the licences from 1.1.13 to 1.1.18: an MD5 hex digest of the machine name,
    /// the processor count and the network adapter's address.
    /// </summary>
    internal static class k
    {
        internal static string ih()
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] digest = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + Environment.ProcessorCount + j.hu()));
                return BitConverter.ToString(digest).Replace("-", string.Empty);
            }
        }
    }
}
