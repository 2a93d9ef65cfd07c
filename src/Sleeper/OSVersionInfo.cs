using System;
using Microsoft.Win32;

namespace Sleeper
{
    /// <summary>
    /// The operating system's name and version for the licence report.
    /// </summary>
    internal static class OSVersionInfo
    {
        /// <summary>
        /// The product name Windows keeps in the registry; the platform name where it has none.
        /// </summary>
        internal static string awl()
        {
            string name = null;
            try
            {
                name = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", null) as string;
            }
            catch (Exception)
            {
            }
            return string.IsNullOrEmpty(name) ? Environment.OSVersion.Platform.ToString() : name;
        }

        internal static string awo()
        {
            return Environment.OSVersion.Version.ToString();
        }
    }
}
