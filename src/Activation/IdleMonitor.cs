using System;
using System.Threading;

namespace Activation
{
    /// <summary>
    /// The system info capture. While it is enabled, a timer samples the system's CPU, disk and
    /// network use from UsageTracker into the current run of the "System" target. Each change and
    /// each sample raises StatusChanged, on the caller's or the timer's thread.
    /// </summary>
    internal class IdleMonitor
    {
        private const int SampleIntervalMilliseconds = 5000;

        internal readonly CaptureTargetSet Captures = new CaptureTargetSet();
        internal readonly CaptureTarget Target = new CaptureTarget("System");
        private event EventHandler<EventArgs> StatusChanged;
        private Timer timer;
        private bool enabled;
        private DateTime enabledSince = DateTime.MinValue;
        private CaptureRun currentRun;

        internal IdleMonitor()
        {
            Captures.Targets.Add(Target);
        }

        /// <summary>
        /// Loads the runs kept in the data folder; the engine calls it once that folder exists.
        /// </summary>
        internal void Initialize()
        {
            Captures.LoadRuns();
        }

        internal void AddStatusChangedHandler(EventHandler<EventArgs> handler)
        {
            StatusChanged += handler;
        }

        internal void RemoveStatusChangedHandler(EventHandler<EventArgs> handler)
        {
            StatusChanged -= handler;
        }

        internal bool IsEnabled()
        {
            return enabled;
        }

        /// <summary>
        /// DateTime.MinValue while the capture is off.
        /// </summary>
        internal DateTime GetEnabledSince()
        {
            return enabledSince;
        }

        /// <summary>
        /// A run is in progress.
        /// </summary>
        internal bool IsActive()
        {
            return currentRun != null;
        }

        /// <summary>
        /// On starts a run at once and samples it every few seconds; off takes a last sample and
        /// ends the run.
        /// </summary>
        internal void SetEnabled(bool value)
        {
            lock (Target)
            {
                if (value == enabled)
                {
                    return;
                }
                enabled = value;
                if (enabled)
                {
                    enabledSince = DateTime.Now;
                    StartRun();
                    timer = new Timer(OnTimer, null, SampleIntervalMilliseconds, SampleIntervalMilliseconds);
                }
                else
                {
                    timer.Dispose();
                    timer = null;
                    EndRun();
                    enabledSince = DateTime.MinValue;
                }
            }
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The engine passes false before the machine sleeps or the program ends: the current run
        /// ends, the capture stays enabled, and the next tick after a resume starts a new run.
        /// </summary>
        internal void SetRunning(bool running)
        {
            lock (Target)
            {
                if (!running)
                {
                    EndRun();
                }
            }
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnTimer(object state)
        {
            lock (Target)
            {
                if (!enabled || PowerScheduler.IsShuttingDown)
                {
                    return;
                }
                if (currentRun == null)
                {
                    StartRun();
                }
                else
                {
                    TakeSample(DateTime.Now);
                }
            }
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private void StartRun()
        {
            // The run starts with its first sample, as it does when read back from its file.
            DateTime now = DateTime.Now;
            currentRun = new CaptureRun(now);
            Target.Runs.Add(currentRun);
            TakeSample(now);
        }

        private void EndRun()
        {
            if (currentRun != null)
            {
                TakeSample(DateTime.Now);
                currentRun = null;
            }
        }

        private void TakeSample(DateTime time)
        {
            CaptureRecord record = new CaptureRecord
            {
                Time = time,
                Cpu = PowerScheduler.Usage.GetProcessorUsage(),
                Disk = PowerScheduler.Usage.GetDiskUsage(),
                Network = PowerScheduler.Usage.GetNetworkUsage()
            };
            currentRun.Records.Add(record);
            currentRun.Ended = record.Time;
        }
    }
}
