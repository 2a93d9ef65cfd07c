/*
 * Carries the TaskItem the grid now treats as current; it is null when the grid loads with no
 * rows.
 */
using System;

namespace Models
{
  internal class CurrentScheduleEventArgs : EventArgs
  {
    private TaskItem schedule;

    internal CurrentScheduleEventArgs(TaskItem selSchedule) => this.Schedule = selSchedule;

    internal TaskItem Schedule
    {
      get => this.schedule;
      set => this.schedule = value;
    }
  }
}
