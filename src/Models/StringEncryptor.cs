/*
 * Encrypt and Decrypt pass the input to Activation.i.hn and Activation.i.ho, each with the same
 * key: the UTF-8 bytes of StringTable.fuv(). DelimitedRecord extends Models.fj with one extra
 * description field, which it reads from a '¶'-separated line and appends in ToString.
 */
using System;
using Microsoft.Win32;
using System.Text;
using System.Security.Cryptography;
using Localization;

namespace Models
{
    static class StringEncryptor
    {
        static byte[] key = System.Text.Encoding.UTF8.GetBytes(StringTable.fuv());
        internal static string Encrypt(string Clear)
        {
            return Activation.i.hn(Clear, key);
        }

        internal static string Decrypt(string Encrypt)
        {
            return Activation.i.ho(Encrypt, key);
        }
    }
}

namespace Models2
{
    internal class DelimitedRecord : Models.fj
    {
        internal string Description = string.Empty;

        internal DelimitedRecord() : base() { }

        public override string ToString()
        {
            return base.ToString() + StringTable.fva() + StringTable.gge() + this.Description;
        }

        // Parse a delimited line and read its description field.
        internal DelimitedRecord(string line) : base(line)
        {
            string[] record = line.Split('¶');
            // Index 4 needs at least five fields. For "a¶b¶c¶d¶Lab", Description becomes "Lab"
            // after TrimSuffix; shorter lines leave it empty.
            const int FIELD_GROUPMEMBERS = 4;
            if (record.Length > FIELD_GROUPMEMBERS)
            {
                Description = Activation.SettingsParser.TrimSuffix(record[FIELD_GROUPMEMBERS], StringTable.ggf(), false);
            }
        }
    }
}
