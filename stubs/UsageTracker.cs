// Stand-in for the system performance counters (Processor "% Processor Time", PhysicalDisk "% Disk Time",
// Network Interface "Bytes Total/sec" against "Current Bandwidth"), most of which Mono lacks. It samples /proc
// every two seconds: CPU busy share from /proc/stat, the busiest disk's I/O time share from /proc/diskstats,
// and network bytes per second against the link speed (/sys/class/net/*/speed, 1000 Mb/s where it is unknown) from
// /proc/net/dev, loopback left out. Each value is in percent; what cannot be read counts as 0.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace Activation
{
    internal class UsageTracker
    {
        private const int SampleMilliseconds = 2000;
        private readonly object sampleLock = new object();
        private Timer timer;
        private DateTime lastTime;
        private long lastCpuBusy, lastCpuTotal;
        private long[] lastDiskTicks = new long[0];
        private long lastNetBytes;
        private float processor, disk, network;

        internal void Start()
        {
            lock (sampleLock)
            {
                if (timer == null)
                {
                    Sample();
                    timer = new Timer(state => Sample(), null, SampleMilliseconds, SampleMilliseconds);
                }
            }
        }

        internal void Stop()
        {
            lock (sampleLock)
            {
                timer?.Dispose();
                timer = null;
            }
        }

        internal float GetProcessorUsage()
        {
            lock (sampleLock)
            {
                return processor;
            }
        }

        internal float GetDiskUsage()
        {
            lock (sampleLock)
            {
                return disk;
            }
        }

        internal float GetNetworkUsage()
        {
            lock (sampleLock)
            {
                return network;
            }
        }

        private void Sample()
        {
            lock (sampleLock)
            {
                DateTime now = DateTime.Now;
                double elapsedMs = (now - lastTime).TotalMilliseconds;
                bool first = lastTime == DateTime.MinValue;
                lastTime = now;
                try
                {
                    long[] cpu = File.ReadLines("/proc/stat").First().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray();
                    long idle = cpu[3] + (cpu.Length > 4 ? cpu[4] : 0);
                    long total = cpu.Sum();
                    if (!first && total > lastCpuTotal)
                    {
                        processor = 100f * ((total - idle) - lastCpuBusy) / (total - lastCpuTotal);
                    }
                    lastCpuBusy = total - idle;
                    lastCpuTotal = total;
                }
                catch (Exception)
                {
                    processor = 0;
                }
                try
                {
                    // Field 13 of a diskstats line is the milliseconds the device spent doing I/O.
                    long[] ticks = File.ReadLines("/proc/diskstats").Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(f => f.Length > 12).Select(f => long.Parse(f[12])).ToArray();
                    if (!first && ticks.Length == lastDiskTicks.Length && elapsedMs > 0)
                    {
                        disk = (float)Math.Min(100.0, ticks.Select((t, i) => t - lastDiskTicks[i]).DefaultIfEmpty(0).Max() * 100.0 / elapsedMs);
                    }
                    lastDiskTicks = ticks;
                }
                catch (Exception)
                {
                    disk = 0;
                }
                try
                {
                    long bytes = 0;
                    double bitsPerSecond = 0;
                    foreach (string line in File.ReadLines("/proc/net/dev").Skip(2))
                    {
                        string[] parts = line.Split(':');
                        string name = parts[0].Trim();
                        long speed;
                        string speedPath = "/sys/class/net/" + name + "/speed";
                        if (name == "lo")
                        {
                            continue;
                        }
                        // A link speed that can't be read, or -1 as on virtual interfaces, counts as 1000 Mb/s.
                        if (!long.TryParse(ReadFirstLine(speedPath), NumberStyles.Integer, CultureInfo.InvariantCulture, out speed) || speed <= 0)
                        {
                            speed = 1000;
                        }
                        string[] f = parts[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        bytes += long.Parse(f[0]) + long.Parse(f[8]);
                        bitsPerSecond += speed * 1000000.0;
                    }
                    if (!first && elapsedMs > 0 && bitsPerSecond > 0)
                    {
                        network = (float)Math.Min(100.0, (bytes - lastNetBytes) * 8.0 * 1000.0 / elapsedMs / bitsPerSecond * 100.0);
                    }
                    lastNetBytes = bytes;
                }
                catch (Exception)
                {
                    network = 0;
                }
            }
        }

        private static string ReadFirstLine(string path)
        {
            try
            {
                return File.ReadLines(path).FirstOrDefault();
            }
            catch (IOException)
            {
                return null;
            }
        }
    }
}
