using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using Activation;

namespace Sleeper
{
    /// <summary>
    /// Small text and control helpers: the strict IPv4 parser of the monitor dialogs, rich text
    /// boxes, highlighted buttons, modifier keys and the recent log lines.
    /// </summary>
    internal static class AddressParser
    {
        private const int RecentLogLines = 100;

        /// <summary>
        /// Parses a dotted-quad IPv4 address: exactly four parts of one to three digits, each at most
        /// 255, read as decimal. IPAddress.TryParse would also take "10" or "1.2" and read leading
        /// zeros as octal.
        /// </summary>
        internal static bool cmu(string text, out IPAddress address)
        {
            address = null;
            string[] parts = (text ?? string.Empty).Split('.');
            if (parts.Length != 4)
            {
                return false;
            }
            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                string part = parts[i];
                if (part.Length < 1 || part.Length > 3)
                {
                    return false;
                }
                int value = 0;
                foreach (char c in part)
                {
                    if (c < '0' || c > '9')
                    {
                        return false;
                    }
                    value = value * 10 + (c - '0');
                }
                if (value > 255)
                {
                    return false;
                }
                bytes[i] = (byte)value;
            }
            address = new IPAddress(bytes);
            return true;
        }

        /// <summary>
        /// Text that starts as RTF is loaded as RTF, anything else as plain text.
        /// </summary>
        internal static void SetRichText(RichTextBox box, string text)
        {
            if (text != null && text.StartsWith(@"{\rtf", StringComparison.Ordinal))
            {
                box.Rtf = text;
            }
            else
            {
                box.Text = text;
            }
        }

        internal static void Highlight(Control control, bool on, Color color)
        {
            ButtonBase button = control as ButtonBase;
            if (button != null && on)
            {
                button.UseVisualStyleBackColor = false;
            }
            control.BackColor = on ? color : SystemColors.Control;
        }

        internal static bool IsControlPressed()
        {
            return (Control.ModifierKeys & Keys.Control) != 0;
        }

        internal static bool IsAltPressed()
        {
            return (Control.ModifierKeys & Keys.Alt) != 0;
        }

        /// <summary>
        /// A copy of the last 100 log lines, or null while the log is closed.
        /// </summary>
        internal static List<string> cmx()
        {
            System.IO.StreamWriter stream = PowerScheduler.LogStream;
            if (!PowerScheduler.LogOpen || stream == null)
            {
                return null;
            }
            lock (stream)
            {
                List<string> lines = PowerScheduler.LogLines;
                int start = Math.Max(0, lines.Count - RecentLogLines);
                return lines.GetRange(start, lines.Count - start);
            }
        }
    }
}
