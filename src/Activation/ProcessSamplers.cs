using System;
using System.Diagnostics;

namespace Activation
{
    /// <summary>
    /// A rate of one process: its performance counter where one exists, otherwise the change of a
    /// running total per second (times scale). The first total only sets the baseline.
    /// </summary>
    internal class ProcessRateSampler : ProcessSampler
    {
        private int processId;
        private Func<int, double> readTotal;
        private double scale;
        private double lastTotal = -1;
        private DateTime lastTime;

        // The latest reading, whatever the calculation method.
        internal float LastValue;

        internal ProcessRateSampler(Process process, Sleeper.StayAwakeCalculationMethod method, int historySize, string counterName, Func<int, double> readTotal, double scale)
            : base(process, method, historySize)
        {
            this.processId = process.Id;
            this.readTotal = readTotal;
            this.scale = scale;
            this.Counter = CreateCounter(process, counterName);
        }

        protected override float ReadCurrentValue()
        {
            if (this.Counter != null)
            {
                this.LastValue = this.Counter.NextValue();
                return this.LastValue;
            }
            DateTime now = DateTime.Now;
            double total = this.readTotal(this.processId);
            float value = -1f;
            if (total >= 0 && this.lastTotal >= 0 && now > this.lastTime)
            {
                value = (float)(Math.Max(0, total - this.lastTotal) / (now - this.lastTime).TotalSeconds * this.scale);
                this.LastValue = value;
            }
            this.lastTotal = total;
            this.lastTime = now;
            return value;
        }
    }
}
