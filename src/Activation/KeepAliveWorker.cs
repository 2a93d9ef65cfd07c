/*
 * A dedicated thread loops over the task and logs any exception it throws, so one failed cycle
 * does not end the loop. The stop event also serves as the wait between cycles.
 */
using System;
using System.Threading;

namespace Activation
{
    /// <summary>
    /// Runs the keep-alive task at once and then every PowerScheduler.DefaultIntervalSeconds on a
    /// background thread, until Stop.
    /// </summary>
    internal class KeepAliveWorker
    {
        private readonly ManualResetEvent stopEvent = new ManualResetEvent(false);
        private readonly Thread thread;

        internal KeepAliveWorker(KeepAliveTask task)
        {
            thread = new Thread(() =>
            {
                // The do-while runs the first cycle before any wait. WaitOne returns true as soon
                // as Stop sets the event, so the loop ends mid-wait rather than after a full
                // interval.
                do
                {
                    try
                    {
                        task.Run();
                    }
                    catch (Exception e)
                    {
                        PowerScheduler.LogMessage(e.Message);
                    }
                } while (!stopEvent.WaitOne(PowerScheduler.DefaultIntervalSeconds * 1000));
            });
            thread.IsBackground = true;
            thread.Start();
        }

        internal void Stop()
        {
            stopEvent.Set();
            // Waits at most five seconds. A cycle still running after that is left to finish on
            // its background thread, which does not keep the process alive.
            thread.Join(5000);
        }
    }
}
