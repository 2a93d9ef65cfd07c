/*
 * Holds the begin and end times, the schedule selection and the Active flag that WakeSchedulePanel
 * sends with ScheduleChanged. The panel builds a new instance from its controls for each change.
 */
using Activation;
using System;

namespace Models
{
  internal class WakeScheduleChangedEventArgs : EventArgs
  {
    private TimeSpan start;
    private TimeSpan end;
    private ScheduleSelection schedule;
    private bool enabled;

    /// <summary>
    /// The constructor stores the values without checking them, so End may be earlier than Start.
    /// </summary>
    internal WakeScheduleChangedEventArgs(TimeSpan beginsAt, TimeSpan endsAt, ScheduleSelection machineState, bool active)
    {
      this.Start = beginsAt;
      this.End = endsAt;
      this.Schedule = machineState;
      this.Enabled = active;
    }

    internal TimeSpan Start
    {
      get => this.start;
      set => this.start = value;
    }

    internal TimeSpan End
    {
      get => this.end;
      set => this.end = value;
    }

    internal ScheduleSelection Schedule
    {
      get => this.schedule;
      set => this.schedule = value;
    }

    internal bool Enabled
    {
      get => this.enabled;
      set => this.enabled = value;
    }
  }
}
