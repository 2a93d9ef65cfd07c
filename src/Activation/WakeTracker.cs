using System;
using System.Collections.Generic;
using System.IO;
using Sleeper;

namespace Activation
{
    /// <summary>
    /// Wake sources with their times, in time order. Windows reads them from its system event log;
    /// this machine has no such source, so the list is the one this class saved itself, kept in
    /// the state folder as one tab-separated line (time, reason) per record.
    /// </summary>
    internal class WakeTracker
    {
        private const string FileName = "wakereasons.log";

        private const char Separator = '\t';

        private int processedIndex = -1;

        internal object SyncRoot = new object();

        internal List<WakeReasonRecord> Records = new List<WakeReasonRecord>();

        private static string FilePath
        {
            get
            {
                return Path.Combine(PowerScheduler.StateFolder, FileName);
            }
        }

        /// <summary>
        /// Reads the records from since on. A missing file gives an empty list, and a bad line is
        /// skipped.
        /// </summary>
        internal void Load(DateTime since)
        {
            lock (SyncRoot)
            {
                Records.Clear();
                processedIndex = -1;
                if (File.Exists(FilePath))
                {
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] parts = line.Split(new char[] { Separator }, 2);
                        try
                        {
                            DateTime time = SettingsParser.ParseDateTime(parts[0]);
                            if (time >= since)
                            {
                                Records.Add(new WakeReasonRecord(time, parts.Length > 1 ? parts[1] : string.Empty));
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        internal void Save()
        {
            lock (SyncRoot)
            {
                List<string> lines = new List<string>();
                foreach (WakeReasonRecord record in Records)
                {
                    lines.Add(SettingsParser.FormatDateTime(record.time) + Separator + record.reason);
                }
                File.WriteAllLines(FilePath, lines);
            }
        }

        /// <summary>
        /// The index of the last wake record already matched against the power records; -1 before
        /// any.
        /// </summary>
        internal int GetProcessedIndex()
        {
            return processedIndex;
        }

        internal void SetProcessedIndex(int index)
        {
            processedIndex = index;
        }
    }
}
