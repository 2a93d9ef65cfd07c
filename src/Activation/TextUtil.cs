using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;

namespace Activation
{
    /// <summary>
    /// The program's version and the output of system commands.
    /// </summary>
    internal static partial class TextUtil
    {
        internal static string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Returns the lines the command writes to its standard output, or an empty list when it
        /// cannot be started.
        /// </summary>
        internal static List<string> RunCommand(string command, string arguments)
        {
            List<string> lines = new List<string>();
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(command, arguments);
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                using (Process process = Process.Start(psi))
                {
                    string line;
                    while ((line = process.StandardOutput.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                    process.WaitForExit();
                }
            }
            catch (Exception)
            {
            }
            return lines;
        }

        /// <summary>
        /// Breaks the text at spaces into lines of at most WrapWidth characters where it can; a
        /// longer word keeps a line of its own.
        /// </summary>
        internal static string WordWrap(string text)
        {
            StringBuilder sb = new StringBuilder();
            int lineLength = -1;
            foreach (string word in (text ?? string.Empty).Split(' '))
            {
                if (lineLength > 0 && lineLength + 1 + word.Length > WrapWidth)
                {
                    sb.Append(Environment.NewLine);
                    lineLength = 0;
                }
                else if (lineLength >= 0)
                {
                    sb.Append(' ');
                    lineLength++;
                }
                sb.Append(word);
                lineLength = Math.Max(lineLength, 0) + word.Length;
            }
            return sb.ToString();
        }

        private const int WrapWidth = 70;
    }
}
