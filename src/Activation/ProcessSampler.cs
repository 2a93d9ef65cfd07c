/*
 * Keeps a bounded rolling history of non-negative readings that a subclass supplies through
 * ReadCurrentValue, and reduces that history to a maximum or an average. The constructor stores
 * the calculation method and history size, then calls PrepareSamples to create the list.
 * TakeSample appends a reading and evicts the oldest, and Calculate reduces the history. Both lock
 * on the instance, as PrepareSamples does. CreateCounter lets subclasses bind a performance
 * counter to the instance whose raw value equals the process Id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Activation
{
    internal abstract class ProcessSampler : IDisposable
    {
        /// <summary>
        /// Released by Dispose; stays null when CreateCounter finds no matching instance.
        /// </summary>
        protected PerformanceCounter Counter;

        /// <summary>
        /// Ordered oldest first; null whenever HistorySize is zero or less.
        /// </summary>
        protected List<ProcessSampler.Sample> Samples;

        /// <summary>
        /// Maximum number of samples kept; after changing it, call PrepareSamples so the list is
        /// resized.
        /// </summary>
        internal int HistorySize;

        internal Sleeper.StayAwakeCalculationMethod CalculationMethod;

        /// <summary>
        /// Holds MaxValue until the constructor sets it.
        /// </summary>
        private DateTime sampleTime = DateTime.MaxValue;

        internal DateTime GetSampleTime()
        {
            return this.sampleTime;
        }

        private void SetSampleTime(DateTime e)
        {
            this.sampleTime = e;
        }

        protected ProcessSampler(Process e, Sleeper.StayAwakeCalculationMethod m, int @as)
        {
            this.SetSampleTime(em.cpi(e));
            this.CalculationMethod = m;
            this.HistorySize = @as;
            // Runs last because it reads the HistorySize set just above.
            this.PrepareSamples();
        }

        /// <summary>
        /// A negative result marks an unusable reading, which TakeSample discards.
        /// </summary>
        protected abstract float ReadCurrentValue();

        /// <summary>
        /// With HistorySize 3 and samples [a,b,c], adding d leaves [b,c,d]; nothing happens when
        /// history is disabled.
        /// </summary>
        internal void TakeSample()
        {
            lock (this)
            {
                if (this.HistorySize > 0)
                {
                    try
                    {
                        float @as = this.ReadCurrentValue();
                        if (@as >= 0f)
                        {
                            this.Samples.Add(new ProcessSampler.Sample(@as));
                            if (this.Samples.Count > this.HistorySize)
                            {
                                // Each call adds at most one sample, so removing one keeps the
                                // count at HistorySize.
                                this.Samples.RemoveRange(0, 1);
                            }
                        }
                    }
                    catch (Exception by)
                    {
                        // Failures are logged with the counter name and swallowed, so later calls
                        // keep sampling.
                        PowerScheduler.LogMessage(Localization.StringTable.fje() + this.Counter.CounterName + Localization.StringTable.ebl() + by.Message + Localization.StringTable.dqg());
                    }
                }
            }
        }

        /// <summary>
        /// Keeps existing history when HistorySize grows; with 5 samples and HistorySize 2, the
        /// first three are dropped and the newest two remain.
        /// </summary>
        internal void PrepareSamples()
        {
            lock (this)
            {
                if (this.HistorySize <= 0)
                {
                    this.Samples = null;
                }
                else
                {
                    if (this.Samples == null)
                    {
                        this.Samples = new List<ProcessSampler.Sample>();
                    }
                    else
                    {
                        if (this.Samples.Count > this.HistorySize)
                        {
                            this.Samples.RemoveRange(0, this.Samples.Count - this.HistorySize);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For [10,30,20] the maximum method gives 30 and the average method gives 20; it gives 0
        /// with no samples and -1 for any other method.
        /// </summary>
        internal float Calculate()
        {
            lock (this)
            {
                if (this.CalculationMethod == Sleeper.StayAwakeCalculationMethod.MaxValueOverInterval)
                {
                    return (this.Samples.Count<ProcessSampler.Sample>() > 0) ? this.Samples.Max((ProcessSampler.Sample e) => e.Value) : 0f;
                }
                if (this.CalculationMethod == Sleeper.StayAwakeCalculationMethod.AverageValueOverInterval)
                {
                    return (this.Samples.Count<ProcessSampler.Sample>() > 0) ? this.Samples.Average((ProcessSampler.Sample e) => e.Value) : 0f;
                }
            }
            return -1f;
        }

        public void Dispose()
        {
            if (this.Counter != null)
            {
                this.Counter.Dispose();
            }
        }

        /// <summary>
        /// Returns null when no counter instance matches the process.
        /// </summary>
        protected static PerformanceCounter CreateCounter(Process e, string m)
        {
            string @as = ProcessSampler.FindInstanceName(e);
            PerformanceCounter result;
            if (!string.IsNullOrEmpty(@as))
            {
                result = new PerformanceCounter(Localization.StringTable.fjf(), m, @as);
            }
            else
            {
                result = null;
            }
            return result;
        }

        protected static string FindInstanceName(Process e)
        {
            // The extension is stripped so the name can be prefix-matched against instance names.
            string processName = Path.GetFileNameWithoutExtension(e.ProcessName);
            PerformanceCounterCategory performanceCounterCategory = new PerformanceCounterCategory(Localization.StringTable.fjf());
            // Several instances can share the prefix, so each candidate is checked below.
            string[] array = performanceCounterCategory.GetInstanceNames().Where(delegate (string name)
            {
                return name.StartsWith(processName);
            }).ToArray<string>();
            for (int i = 0; i < array.Length; i++)
            {
                string text = array[i];
                string result;
                // Each candidate gets a read-only counter, and its raw value, truncated to int, is
                // compared with the process Id; the first match wins.
                using (PerformanceCounter performanceCounter = new PerformanceCounter(Localization.StringTable.fjf(), Localization.StringTable.fjg(), text, true))
                {
                    if ((int)performanceCounter.RawValue == e.Id)
                    {
                        result = text;
                        return result;
                    }
                }
            }
            return null;
        }

        internal class Sample
        {
            internal float Value;

            /// <summary>
            /// Local time when the sample was created.
            /// </summary>
            internal DateTime Timestamp = DateTime.Now;

            internal Sample(float e)
            {
                this.Value = e;
            }
        }
    }
}
