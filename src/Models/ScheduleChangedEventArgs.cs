using System;

namespace Models
{
  /// <summary>
  /// The sleep schedule editor's values at the moment of a change: those of a wake schedule plus
  /// the wake-at-end flag.
  /// </summary>
  internal class ScheduleChangedEventArgs : WakeScheduleChangedEventArgs
  {
    internal ScheduleChangedEventArgs(TimeSpan beginsAt, TimeSpan endsAt, Activation.ScheduleSelection frequency, bool active, bool wakeAtEnd)
      : base(beginsAt, endsAt, frequency, active)
    {
      this.WakeAtEnd = wakeAtEnd;
    }

    internal bool WakeAtEnd { get; }
  }
}
