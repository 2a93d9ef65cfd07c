/*
 * Holds one license's fields and converts them to and from a delimited string. The string
 * constructor splits on '|' and fills the fields in a fixed order, leaving later fields at their
 * defaults when fewer parts exist. Serialize writes the same order with GetString146 on both sides
 * of '|', and each parsed part is trimmed. Expiry and IssuedAt are parsed as universal and
 * reported in local time.
 */
using System;
using System.Globalization;
using Activation;
using static Localization.StringTable;

namespace Licensing
{
    public class License
    {
        internal string Fingerprint;
        internal string Owner;
        internal DateTime Expiry;
        internal DateTime IssuedAt;
        internal string Product;
        internal string MachineId;

        internal static readonly DateTime NeverExpires;

        internal const int RefreshMinutes = 60;

        internal Validation Status;

        private static char separatorChar;

        private static string separatorText;

        static License()
        {
            separatorChar = '|';
            // The static constructor runs before any instance exists, so both separators are set
            // before parsing or serializing.
            separatorText = GetString146() + separatorChar.ToString() + GetString146();
            NeverExpires = DateTime.MaxValue.Date;
        }

        internal License()
        {
        }

        /// <summary>
        /// The arguments map as name to Owner, expirydate to Product and key to MachineId. key is
        /// also the version text that selects the fingerprint scheme. Expiry starts at
        /// DateTime.MinValue.
        /// </summary>
        internal License(string name, string expirydate, string key)
        {
            Fingerprint = LicenseManager2.GetHardwareId(key, false);
            Owner = name;
            Expiry = DateTime.MinValue;
            IssuedAt = DateTime.Now;
            Product = expirydate;
            MachineId = key;
            Status = Validation.None;
        }

        internal License(string licenseFlatString)
        {
            // Parts are read in order: Fingerprint, Owner, Expiry, IssuedAt, Product, MachineId,
            // Status. For example, "F|O" sets only Fingerprint and Owner.
            string[] licenseItems = licenseFlatString.Split(separatorChar);
            int index = 0;
            if (licenseItems.Length > index)
            {
                Fingerprint = licenseItems[index++].Trim();
            }
            if (licenseItems.Length > index)
            {
                Owner = licenseItems[index++].Trim();
            }
            if (licenseItems.Length > index)
            {
                string expiryText = licenseItems[index++].Trim();
                // The GetString143 marker maps to DateTime.MaxValue.Date, the same value
                // IsPerpetual checks. When TryParseExact fails, Expiry is set to
                // default(DateTime).
                if (expiryText == GetString143())
                {
                    Expiry = DateTime.MaxValue.Date;
                }
                else
                {
                    DateTime.TryParseExact(expiryText, GetString144(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out Expiry);
                }
            }
            if (licenseItems.Length > index)
            {
                DateTime.TryParseExact(licenseItems[index++].Trim(), GetString145(), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out IssuedAt);
            }
            if (licenseItems.Length > index)
            {
                Product = licenseItems[index++].Trim();
            }
            if (licenseItems.Length > index)
            {
                MachineId = licenseItems[index++].Trim();
            }
            if (licenseItems.Length > index)
            {
                // When parsing fails, Status is set to default, which is None. Numeric text also
                // parses, so "2" gives Validated.
                Enum.TryParse(licenseItems[index++].Trim(), out Status);
            }
        }

        internal string Serialize()
        {
            // Fields are written in the same order the string constructor reads them.
            return Fingerprint + separatorText + Owner + separatorText + Expiry.ToShortDateString() + separatorText + IssuedAt.ToString() + separatorText + Product + separatorText + MachineId + separatorText + Status.ToString();
        }

        internal bool IsPerpetual()
        {
            return (Expiry == NeverExpires);
        }

        /// <summary>
        /// The comparison is strictly "less than today", so a license whose expiry date is today
        /// still counts as valid for the whole day.
        /// </summary>
        internal bool IsExpired()
        {
            return ExpiryLocal() < DateTime.Now.Date;
        }

        internal DateTime ExpiryLocal()
        {
            return Expiry.ToLocalTime();
        }

        internal DateTime IssuedLocal()
        {
            return IssuedAt.ToLocalTime();
        }

        public enum Validation
        {
            None,
            Pending,
            Validated,
            Revoked,
        }
    }
}
