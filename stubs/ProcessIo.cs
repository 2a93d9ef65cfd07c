// Stand-in for the Windows per-process performance counters (Process: % Processor Time, IO Data Bytes/sec,
// IO Other Bytes/sec), which Mono lacks; Mono's Process.TotalProcessorTime is also zero for other processes.
// It reads the totals of /proc/<pid>: processor time is utime + stime of stat (in 1/100 s); storage I/O is
// read_bytes + write_bytes of io; other I/O (network, pipes) has no per-process source on Linux, so its nearest
// proxy is the bytes passed through read and write calls (rchar + wchar) less the storage bytes.
// Each returns -1 when the file cannot be read.
using System;
using System.IO;

namespace Activation
{
    internal static class ProcessIo
    {
        internal static double ReadProcessorSeconds(int processId)
        {
            try
            {
                string stat = File.ReadAllText("/proc/" + processId + "/stat");
                // The fields after the name, which may itself hold spaces and brackets: state is
                // field 3, utime 14 and stime 15.
                string[] fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
                return (long.Parse(fields[11]) + long.Parse(fields[12])) / 100.0;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        internal static long ReadIoBytes(int processId, bool other)
        {
            long chars = 0;
            long bytes = 0;
            try
            {
                foreach (string line in File.ReadAllLines("/proc/" + processId + "/io"))
                {
                    string[] parts = line.Split(':');
                    if (parts.Length != 2)
                        continue;
                    long value = long.Parse(parts[1].Trim());
                    if (parts[0] == "rchar" || parts[0] == "wchar")
                        chars += value;
                    else if (parts[0] == "read_bytes" || parts[0] == "write_bytes")
                        bytes += value;
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return other ? Math.Max(0, chars - bytes) : bytes;
        }
    }
}
