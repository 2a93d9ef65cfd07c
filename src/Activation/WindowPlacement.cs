/*
 * Holds one window's size, location and visibility, and converts them to and from a text value.
 * AppSettings keeps one instance per window, starting from copies of the DefaultPlacements
 * objects; it stores the Serialize output as a single setting and rebuilds it with the string
 * constructor. ApplyTo copies size and location onto a WinForms Form. CaptureFrom reads them back
 * and records a visibility flag that the caller supplies.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Localization;

namespace Activation
{
    /// <summary>
    /// Cross-session persistent storage of Window placement, size, and visibility.
    /// </summary>
    internal class WindowPlacement
    {
        /// <summary>
        /// Window dimensions
        /// </summary>
        internal Size size;

        /// <summary>
        /// Window position/placement
        /// </summary>
        internal Point location;

        /// <summary>
        /// Window visibility
        /// </summary>
        internal bool visible = true;

        private const char Separator = '$';
        private const string SizeName = @"size";
        private const string LocationName = @"location";
        private const string VisibleName = @"visible";

        /// <summary>
        /// Leaves size empty, location at (0, 0) and visible true.
        /// </summary>
        internal WindowPlacement() { }

        /// <summary>
        /// Create from size, location and visibility.
        /// </summary>
        internal WindowPlacement(Size size, Point location, bool visible)
        {
            this.size = size;
            this.location = location;
            this.visible = visible;
        }

        /// <summary>
        /// Copy
        /// </summary>
        /// <param name="other"></param>
        internal WindowPlacement(WindowPlacement other)
        {
            // Size and Point are structs, so this copies values, and the two objects share nothing
            // afterwards.
            this.size = other.size;
            this.location = other.location;
            this.visible = other.visible;
        }

        /// <summary>
        /// Load from string.
        /// </summary>
        /// <param name="text"></param>
        internal WindowPlacement(string text)
        {
            // Splits on '$'. Any part that TryParseKeyValue rejects, or whose key matches none of
            // the three, is skipped, and the matching field keeps its initializer.
            string[] parts = text.Split(Separator);

            foreach (string part in parts)
            {
                if (SettingsParser.TryParseKeyValue(part, out var key, out var value))
                {
                    if (key == StringTable.SizeKey())
                    {
                        this.size = SettingsParser.ParseSize(key, value);
                    }
                    else if (key == StringTable.LocationKey())
                    {
                        this.location = SettingsParser.ParsePoint(key, value);
                    }
                    else if (key == StringTable.VisibleKey())
                    {
                        // bool.Parse throws FormatException on text other than True or False.
                        // AppSettings does not catch it, so the whole settings load fails.
                        this.visible = bool.Parse(value);
                    }
                }
            }
        }

        internal string Serialize()
        {
            // Writes size, location and visible in that order, joined by
            // StringTable.PlacementSeparator().
            return string.Join(StringTable.PlacementSeparator(),
                SettingsParser.ToKeyValue(StringTable.SizeKey(), this.size),
                SettingsParser.ToKeyValue(StringTable.LocationKey(), this.location),
                SettingsParser.ToKeyValue<bool>(StringTable.VisibleKey(), this.visible));
        }

        internal void ApplyTo(Form form)
        {
            // A null form is ignored. Only location and size are applied; visible is never set on
            // the form.
            if (form != null)
            {
                form.Location = this.location;
                form.Size = this.size;
            }
        }

        /// <summary>
        /// The visible flag comes from the argument, not from the form. With a null form, none of
        /// the three fields change, including visible.
        /// </summary>
        internal void CaptureFrom(Form form, bool visible)
        {
            if (form != null)
            {
                this.size = form.Size;
                this.location = form.Location;
                this.visible = visible;
            }
        }

    }

    internal static class DefaultPlacements
    {
        /// <summary>
        /// Shared instances that AppSettings copies, so edits to an AppSettings placement never
        /// reach them. All start hidden, and the windows are offset by 50 pixels per step, from
        /// (100, 100) to (400, 400).
        /// </summary>
        internal static readonly WindowPlacement MainViewPlacement = new WindowPlacement(new Size(750, 700), new Point(100, 100), false);
        internal static readonly WindowPlacement HistoryLogPlacement = new WindowPlacement(new Size(750, 700), new Point(150, 150), false);
        internal static readonly WindowPlacement SleepJournalPlacement = new WindowPlacement(new Size(800, 500), new Point(200, 200), false);
        internal static readonly WindowPlacement SleepSchedulesPlacement = new WindowPlacement(new Size(662, 464), new Point(250, 250), false);
        internal static readonly WindowPlacement WakeSchedulesPlacement = new WindowPlacement(new Size(662, 445), new Point(300, 300), false);
        internal static readonly WindowPlacement StayAwakeProgramsPlacement = new WindowPlacement(new Size(662, 464), new Point(350, 350), false);
        internal static readonly WindowPlacement SystemInfoCapturePlacement = new WindowPlacement(new Size(662, 464), new Point(400, 400), false);

        /// <summary>
        /// Default size and location of the manage-policies dialog in AppSettings.
        /// </summary>
        internal static readonly Size DefaultDialogSize = new Size(590, 320);
        internal static readonly Point DefaultDialogLocation = new Point(700, 300);
    }
}
