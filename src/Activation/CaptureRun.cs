using System;
using System.Collections.Generic;
using System.Globalization;

namespace Activation
{
    /// <summary>
    /// One capture run: the samples taken from its start to its end. Its file has the same name in
    /// the folder of every target.
    /// </summary>
    internal class CaptureRun
    {
        internal DateTime Started;
        internal DateTime Ended;
        internal List<CaptureRecord> Records = new List<CaptureRecord>();

        internal CaptureRun(DateTime started)
        {
            Started = started;
            Ended = started;
        }

        internal TimeSpan GetDuration()
        {
            return Ended - Started;
        }

        internal string GetDirectoryName()
        {
            return Started.ToString("yyyyMMdd_HHmmss", CultureInfo.InvariantCulture) + ".csv";
        }
    }

    /// <summary>
    /// One sample of the system's CPU, disk and network use, in percent. It is one line of the
    /// run's CSV file.
    /// </summary>
    internal class CaptureRecord
    {
        internal DateTime Time;
        internal float Cpu;
        internal float Disk;
        internal float Network;

        internal string ToCsvLine()
        {
            return string.Join(",", Time.ToString("s", CultureInfo.InvariantCulture), Cpu.ToString(CultureInfo.InvariantCulture),
                Disk.ToString(CultureInfo.InvariantCulture), Network.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The inverse of ToCsvLine; throws on a line it did not write.
        /// </summary>
        internal static CaptureRecord Parse(string line)
        {
            string[] fields = line.Split(',');
            return new CaptureRecord
            {
                Time = DateTime.ParseExact(fields[0], "s", CultureInfo.InvariantCulture),
                Cpu = float.Parse(fields[1], CultureInfo.InvariantCulture),
                Disk = float.Parse(fields[2], CultureInfo.InvariantCulture),
                Network = float.Parse(fields[3], CultureInfo.InvariantCulture)
            };
        }
    }
}
