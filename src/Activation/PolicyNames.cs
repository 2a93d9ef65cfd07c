using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Sleeper;

namespace Activation
{
    /// <summary>
    /// A stay-awake program: while its process runs (and, unless the method is Simple, while its
    /// CPU or disk load over the last interval is above a threshold) the computer is kept awake.
    /// The process is found by name and sampled on a timer of its own.
    /// </summary>
    internal class PolicyNames
    {
        private const string KeyProgram = "Program";

        private const string KeyActive = "Active";

        private const string KeyCapture = "Capture";

        private const string KeyCpuThreshold = "CpuThreshold";

        private const string KeyDiskThreshold = "DiskThreshold";

        private const string KeyMethod = "Method";

        // Plan names allow only letters, digits, '_', '-' and spaces, so an activity name with
        // this marker never collides with one.
        private const string ActivityPrefix = "Program:";

        private const char Separator = '|';

        private const int SampleSeconds = 2;

        private const string CpuCounterName = "% Processor Time";

        private const string DiskCounterName = "IO Data Bytes/sec";

        private const string NetworkCounterName = "IO Other Bytes/sec";

        // The program's path or name, as the settings give it.
        internal string Executable = string.Empty;

        // Load thresholds: CPU in percent, disk in bytes per second.
        internal float CpuThreshold;

        internal float DiskThreshold;

        internal StayAwakeCalculationMethod CalculationMethod = StayAwakeCalculationMethod.Simple;

        private bool isActive = true;

        private bool isEnabled;

        private int historySize = 1;

        private object sync = new object();

        private System.Threading.Timer sampleTimer;

        private Process process;

        private string processName = string.Empty;

        private List<string> instances = new List<string>();

        private ProcessRateSampler cpuSampler;

        private ProcessRateSampler diskSampler;

        private ProcessRateSampler networkSampler;

        private bool hasSamples;

        internal static PolicyNames Parse(string text)
        {
            PolicyNames program = new PolicyNames();
            foreach (string part in text.Split(new char[] { Separator }))
            {
                if (SettingsParser.TryParseKeyValue(part, out string key, out string value))
                {
                    if (key == KeyProgram)
                    {
                        program.Executable = SettingsParser.Unescape(value);
                    }
                    else if (key == KeyActive)
                    {
                        program.isActive = bool.Parse(value);
                    }
                    else if (key == KeyCapture)
                    {
                        program.isEnabled = bool.Parse(value);
                    }
                    else if (key == KeyCpuThreshold)
                    {
                        program.CpuThreshold = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == KeyDiskThreshold)
                    {
                        program.DiskThreshold = float.Parse(value, CultureInfo.InvariantCulture);
                    }
                    else if (key == KeyMethod)
                    {
                        program.CalculationMethod = SettingsParser.ParseEnum<StayAwakeCalculationMethod>(value);
                    }
                }
            }
            return program;
        }

        internal string ToSettingsString()
        {
            return
                SettingsParser.ToKeyValue(KeyProgram, SettingsParser.Escape(Executable)) +
                Separator +
                SettingsParser.ToKeyValue(KeyActive, isActive) +
                Separator +
                SettingsParser.ToKeyValue(KeyCapture, isEnabled) +
                Separator +
                SettingsParser.ToKeyValue(KeyCpuThreshold, CpuThreshold) +
                Separator +
                SettingsParser.ToKeyValue(KeyDiskThreshold, DiskThreshold) +
                Separator +
                SettingsParser.ToKeyValue(KeyMethod, CalculationMethod);
        }

        internal bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(Executable);
        }

        /// <summary>
        /// Maximum and average are taken over the scheduler's check interval.
        /// </summary>
        internal void Initialize()
        {
            historySize = CalculationMethod == StayAwakeCalculationMethod.Simple ? 1 : PowerScheduler.DefaultIntervalSeconds / SampleSeconds;
        }

        internal void RestoreState()
        {
            SetRunning(true);
        }

        /// <summary>
        /// True starts watching for the process (a no-op while watching); false stops and forgets
        /// it, as on suspend and shutdown.
        /// </summary>
        internal void SetRunning(bool running)
        {
            lock (sync)
            {
                if (running)
                {
                    if (sampleTimer == null)
                    {
                        Scan();
                        sampleTimer = new System.Threading.Timer(OnSampleTimer, null, SampleSeconds * 1000, SampleSeconds * 1000);
                    }
                }
                else
                {
                    if (sampleTimer != null)
                    {
                        sampleTimer.Dispose();
                        sampleTimer = null;
                    }
                    Forget();
                }
            }
        }

        private void OnSampleTimer(object state)
        {
            lock (sync)
            {
                if (sampleTimer == null)
                    return;
                Scan();
                if (cpuSampler != null)
                {
                    TakeSamples();
                    hasSamples = true;
                }
            }
        }

        private void TakeSamples()
        {
            cpuSampler.TakeSample();
            diskSampler.TakeSample();
            networkSampler.TakeSample();
        }

        /// <summary>
        /// Looks for the running instances. The tracked one is kept while it runs; otherwise the
        /// first instance found is tracked with new samplers, whose first readings set the
        /// baseline.
        /// </summary>
        private void Scan()
        {
            Process[] found = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(Executable));
            instances.Clear();
            instances.AddRange(found.Select(p => p.Id.ToString(CultureInfo.InvariantCulture)));
            bool tracked = process != null && found.Any(p => p.Id == process.Id);
            Process keep = tracked || found.Length == 0 ? null : found[0];
            foreach (Process p in found)
            {
                if (p != keep)
                    p.Dispose();
            }
            if (tracked)
                return;
            Forget();
            if (keep != null)
            {
                process = keep;
                processName = keep.ProcessName;
                // CPU in percent of one processor, disk and network in bytes per second.
                cpuSampler = new ProcessRateSampler(keep, CalculationMethod, historySize, CpuCounterName, ProcessIo.ReadProcessorSeconds, 100.0);
                diskSampler = new ProcessRateSampler(keep, CalculationMethod, historySize, DiskCounterName, id => ProcessIo.ReadIoBytes(id, false), 1.0);
                networkSampler = new ProcessRateSampler(keep, CalculationMethod, historySize, NetworkCounterName, id => ProcessIo.ReadIoBytes(id, true), 1.0);
                TakeSamples();
            }
        }

        private void Forget()
        {
            if (process != null)
            {
                cpuSampler.Dispose();
                diskSampler.Dispose();
                networkSampler.Dispose();
                process.Dispose();
            }
            process = null;
            processName = string.Empty;
            cpuSampler = null;
            diskSampler = null;
            networkSampler = null;
            hasSamples = false;
        }

        /// <summary>
        /// True when this program keeps the computer awake now; process names the running process.
        /// </summary>
        internal bool TryFindRunning(out string process)
        {
            SetRunning(true);
            return GetIsApplying(out process);
        }

        /// <summary>
        /// The same judgement as TryFindRunning from the latest scan and samples.
        /// </summary>
        internal bool GetIsApplying(out string reason)
        {
            lock (sync)
            {
                reason = string.Empty;
                if (!isActive || process == null)
                    return false;
                if (CalculationMethod != StayAwakeCalculationMethod.Simple && !(GetCpuLoad() > CpuThreshold || GetDiskRate() > DiskThreshold))
                    return false;
                reason = processName;
                return true;
            }
        }

        internal bool IsRunning()
        {
            return process != null;
        }

        internal bool HasPerformanceData()
        {
            return CalculationMethod != StayAwakeCalculationMethod.Simple && hasSamples;
        }

        internal float GetCpuLoad()
        {
            lock (sync)
            {
                return cpuSampler != null ? cpuSampler.Calculate() : 0f;
            }
        }

        internal float GetDiskRate()
        {
            lock (sync)
            {
                return diskSampler != null ? diskSampler.Calculate() : 0f;
            }
        }

        // The latest CPU reading of the process.
        internal float GetExecutableAccess()
        {
            lock (sync)
            {
                return cpuSampler != null ? cpuSampler.LastValue : 0f;
            }
        }

        // The latest rate of other (network) I/O of the process.
        internal float GetNetworkRate()
        {
            lock (sync)
            {
                return networkSampler != null ? networkSampler.LastValue : 0f;
            }
        }

        /// <summary>
        /// How long the tracked process has been running.
        /// </summary>
        internal TimeSpan GetDuration()
        {
            lock (sync)
            {
                if (cpuSampler == null || cpuSampler.GetSampleTime() == DateTime.MaxValue)
                    return TimeSpan.Zero;
                return DateTime.Now - cpuSampler.GetSampleTime();
            }
        }

        /// <summary>
        /// The ids of the running instances.
        /// </summary>
        internal IEnumerable<string> GetGroups()
        {
            lock (sync)
            {
                return new List<string>(instances);
            }
        }

        /// <summary>
        /// Names the tracked process and its id; returns the number of running instances when there
        /// is more than one, otherwise 0.
        /// </summary>
        internal int GetCalcGroupMarkerNames(out string typeName, out string groupName)
        {
            lock (sync)
            {
                typeName = processName;
                groupName = process != null ? process.Id.ToString(CultureInfo.InvariantCulture) : string.Empty;
                return instances.Count > 1 ? instances.Count : 0;
            }
        }

        internal string GetExecutable()
        {
            return Executable;
        }

        internal string GetKey()
        {
            return Executable;
        }

        internal string GetActivityName()
        {
            return ActivityPrefix + Executable;
        }

        internal static bool IsProgramName(string activityName)
        {
            return activityName.StartsWith(ActivityPrefix, StringComparison.Ordinal);
        }

        internal static string DisplayName(string activityName)
        {
            return IsProgramName(activityName) ? activityName.Substring(ActivityPrefix.Length) : activityName;
        }

        internal bool GetIsActive()
        {
            return isActive;
        }

        internal void SetIsActive(bool active)
        {
            isActive = active;
        }

        // Whether the program's load is captured with the system information.
        internal bool IsEnabled()
        {
            return isEnabled;
        }

        internal void SetEnabled(bool enabled)
        {
            isEnabled = enabled;
        }

        internal bool CanEnable()
        {
            return isActive;
        }
    }
}
