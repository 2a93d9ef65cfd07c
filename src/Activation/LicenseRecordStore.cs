/*
 * Keeps an append-only file of records, each stored as one line that was passed through
 * LicenseManager2.Encrypt and then Base64-encoded. LoadRecords reads and decodes the existing
 * lines into decodedLines. AddRecord queues a new record only when no loaded record has the same
 * text from its first separator onward, and SaveRecords appends the queue to the file. LoadRecords
 * has to run before AddRecord, because AddRecord iterates decodedLines.
 */
using System;
using System.IO;
using System.Collections.Generic;
using static Localization.StringTable;

namespace Activation
{
    class LicenseRecordStore
    {
        private static string[] rawLines = null;
        /// <summary>
        /// Holds the decoded lines compactly in file order, without blank lines; the unused slots
        /// at the end stay null.
        /// </summary>
        private static string[] decodedLines = null;
        private static List<string> addedRecords = new List<string>(); 
        private static List<string> pendingRecords = new List<string>();

        private static string separator = GetString130();

        private static string RecordsPath()
        {
            return PowerScheduler.AppDataFolder + GetString85();
        }

        internal static void LoadRecords()
        {
            if (!File.Exists(RecordsPath()))
            {
                // The file is created empty so the ReadAllLines call below succeeds on first use.
                File.Create(RecordsPath()).Dispose();
            }
            rawLines = File.ReadAllLines(RecordsPath());
            decodedLines = new string[rawLines.Length];
            int i = 0;
            foreach (string line in rawLines)
            {
                if (!string.IsNullOrWhiteSpace(line))
                {
                    byte[] decryptedFlat = LicenseManager2.Decrypt(Convert.FromBase64String(line));
                    decodedLines[i++] = System.Text.Encoding.UTF8.GetString(decryptedFlat);
                }
            }
        }

        /// <summary>
        /// Each record is prefixed with a newline so it starts on its own line after the existing
        /// content. A resulting blank first line is skipped by LoadRecords.
        /// </summary>
        internal static void SaveRecords()
        {
            string s = string.Empty;
            foreach (string record in pendingRecords)
            {
                s = s + Environment.NewLine + record;
            }
            if (!string.IsNullOrEmpty(s))
            {
                File.AppendAllText(RecordsPath(), s);
            }
        }

        /// <summary>
        /// The result starts at the first separator and keeps it, so head + separator + rest gives
        /// separator + rest. A record with no separator makes IndexOf return -1, and Substring then
        /// throws.
        /// </summary>
        private static string TailFrom(string record)
        {
            return record.Substring(record.IndexOf(separator));
        }

        /// <summary>
        /// The leading segment before the separator is ignored, so records that differ only there
        /// count as duplicates. Only records loaded from the file are compared; records queued
        /// earlier in this run are not.
        /// </summary>
        internal static void AddRecord(string re)
        {
            string reTail = TailFrom(re);
            bool flag = false;
            foreach (string flatline in decodedLines)
            {
                if (!string.IsNullOrEmpty(flatline))
                {
                    string tail = TailFrom(flatline);
                    if (reTail == tail)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            if (!flag)
            {
                string encryptedFlatten = Convert.ToBase64String(LicenseManager2.Encrypt(System.Text.Encoding.UTF8.GetBytes(re)));
                pendingRecords.Add(encryptedFlatten);
                addedRecords.Add(re);
            }
        }
    }
}
