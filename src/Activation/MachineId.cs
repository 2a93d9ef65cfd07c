/*
 * Derives a machine fingerprint as the hex MD5 of the system disk's serial and a registry value. A
 * second variant swaps adjacent characters of the serial. Each variant is computed at most once
 * per process and cached. While a variant is computed, the helpers append labeled fields to the
 * shared report string, which GetMachineId then hands to LicenseRecordStore.AddRecord, so report
 * must be reset before the helpers run.
 */
using Sleeper;
using System;
using System.Management;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using static Localization.StringTable;

namespace Activation
{
    class MachineId
    {
        /// <summary>
        /// An empty string means not yet computed; a computed hash is never empty, so each variant
        /// is hashed once.
        /// </summary>
        private static string cachedId = string.Empty;
        private static string cachedSwappedId = string.Empty;

        private static string GetCached(bool swapped)
        {
            if (!swapped)
            {
                return cachedId;
            }
            else
            {
                return cachedSwappedId;
            }
        }

        private static void SetCached(string value, bool swapped)
        {
            if (swapped)
            {
                cachedSwappedId = value;
                return;
            }
            else
            {
                cachedId = value;
                return;
            }
        }

        private static string report = string.Empty;

        private static string separator = GetString130();

        internal static string GetMachineId(bool swapped)
        {
            if (string.IsNullOrEmpty(GetCached(swapped)))
            {
                // The formatted timestamp is the report's first segment, the part
                // LicenseRecordStore ignores when checking for duplicates.
                report = GetString131();
                DateTime now = DateTime.Now.ToUniversalTime();
                report = string.Format(report, now.ToString());
                report = report + separator + string.Format(GetString132(), Assembly.GetExecutingAssembly().GetName().Version.ToString());
                report = report + separator + GetString133() + Sleeper.OSVersionInfo.awl() + GetString134() + OSVersionInfo.awo();
                // C# evaluates the operands left to right, so the disk serial field is appended to
                // report before the registry field.
                SetCached(HashText(GetString135() + GetSystemDiskSerial(swapped) + GetString136() + ReadRegistryId()), swapped);
                report = report + separator + GetString137() + GetCached(swapped);
                LicenseRecordStore.AddRecord(report);
            }
            return GetCached(swapped);
        }

        private static string TrimToSeparator(string text)
        {
            return text.Substring(text.IndexOf(separator));
        }

        /// <summary>
        /// ASCIIEncoding turns any non-ASCII character into '?', so such characters collapse before
        /// hashing.
        /// </summary>
        private static string HashText(string text)
        {
            MD5CryptoServiceProvider management = new MD5CryptoServiceProvider();
            byte[] buffer = new ASCIIEncoding().GetBytes(text);
            return ToHex(management.ComputeHash(buffer));
        }

        /// <summary>
        /// Each byte becomes two uppercase hex digits, high nibble first; for 0xAF, high 10 gives
        /// 'A' and low 15 gives 'F'. GetString12 goes after every second byte except the last. For
        /// example, {0x1A, 0x2B, 0x3C} gives "1A2B", the separator, then "3C". A 16-byte MD5 hash
        /// gives eight 4-digit groups.
        /// </summary>
        private static string ToHex(byte[] data)
        {
            string result = string.Empty;
            for (int index = 0; index < data.Length; index++)
            {
                byte value = data[index];
                int low = (value & (byte)15);
                int high = ((value >> 4) & 15);
                if (high > 9)
                {
                    result = result + ((char)((high - 10) + 65)).ToString();
                }
                else
                {
                    result = result + high.ToString();
                }
                if (low > 9)
                {
                    result = result + ((char)((low - 10) + 65)).ToString();
                }
                else
                {
                    result = result + low.ToString();
                }
                if (((index + 1) != data.Length) && (((index + 1) % 2) == 0))
                {
                    result = result + GetString12();
                }
            }
            return result;
        }

        private static string GetSystemDiskSerial(bool swapped)
        {
            string serial = string.Empty;
            // The first two characters of the system folder path are its drive, such as "C:".
            string drive = Environment.GetFolderPath(Environment.SpecialFolder.System).Substring(0, 2);
            using (ManagementObjectSearcher management = new ManagementObjectSearcher(GetString124() + drive + GetString125()))
            {
                ManagementObjectCollection managementobjectcollection = management.Get();
                foreach (ManagementObject managementobject in managementobjectcollection)
                {
                    ManagementObjectCollection managementobjectcollection1 = managementobject.GetRelated(GetString126());
                    foreach (ManagementObject managementobject1 in managementobjectcollection1)
                    {
                        ManagementObjectCollection managementobjectcollection2 = managementobject1.GetRelated(GetString108());
                        foreach (ManagementObject managementobject2 in managementobjectcollection2)
                        {
                            ManagementObjectCollection managementobjectcollection3 = managementobject2.GetRelated(GetString127());
                            foreach (ManagementObject managementobject3 in managementobjectcollection3)
                            {
                                // The first non-empty serial found along the chain of related
                                // objects is used, and the remaining objects are not examined.
                                serial = managementobject3[GetString105()].ToString().Trim();
                                if (!string.IsNullOrEmpty(serial))
                                {
                                    // Only even-length serials are swapped, pair by pair, so
                                    // "ABCD" becomes "BADC". An odd-length serial is returned
                                    // unchanged even when swapped is true, so both variants match.
                                    if (((swapped) && ((((serial).Length % 2) == 0))))
                                    {
                                        string reordered = string.Empty;
                                        for (int position = 0; position < (serial).Length; position = position + 2)
                                        {
                                            reordered = reordered + serial[position + 1].ToString();
                                            reordered = reordered + serial[position].ToString();
                                        }
                                        serial = reordered;
                                    }
                                    report = report + separator + string.Format(GetString128(), serial.Trim());
                                    return serial.Trim();
                                }
                            }
                        }
                    }
                }
            }
            // When no serial is found, a marker field is appended and an empty string is hashed in
            // its place.
            report = report + separator + GetString129();
            return string.Empty;
        }

        /// <summary>
        /// Reads the same value from the 64-bit and 32-bit registry views and prefers the 64-bit
        /// one. Any exception, including a missing key (OpenSubKey returns null), leaves the
        /// GetString10 default. The result is appended to report either way.
        /// </summary>
        private static string ReadRegistryId()
        {
            string result = GetString10();
            try
            {
                string value64;
                string value32;
                RegistryKey hklm64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                RegistryKey hklm32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                RegistryKey key64 = hklm64.OpenSubKey(GetString138(), RegistryKeyPermissionCheck.ReadSubTree);
                RegistryKey key32 = hklm32.OpenSubKey(GetString138(), RegistryKeyPermissionCheck.ReadSubTree);
                // GetString140 is the value returned when the name is absent; the comparisons
                // below treat it as "not found".
                value64 = key64.GetValue(GetString139(), GetString140()).ToString();
                value32 = key32.GetValue(GetString139(), GetString140()).ToString();

                key64.Close();
                key32.Close();
                hklm64.Close();
                hklm32.Close();
                key64.Dispose();
                key32.Dispose();
                hklm64.Dispose();
                hklm32.Dispose();
                key64 = null;
                key32 = null;
                hklm32 = null;

                if (((value64 != null) && ((value64 != GetString140()))))
                {
                    result = value64.ToString();
                }
                else if (((value32 != null) && ((value32 != GetString140()))))
                {
                    result = value32.ToString();
                }
            }
            catch (Exception)
            {
            }
            report = report + separator + GetString141() + result;
            return result;
        }
    }
}
