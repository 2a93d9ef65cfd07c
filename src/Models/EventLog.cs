using System.Collections.Generic;
using System.IO;

namespace Models
{
    /// <summary>
    /// The program's own append-only journal of one record per line, kept as a file in a folder.
    /// It lives in Models so it does not hide System.Diagnostics.EventLog from the licence code in
    /// Activation.
    /// </summary>
    internal class EventLog
    {
        private readonly string path;

        private readonly object syncRoot = new object();

        internal EventLog(string folder, string name)
        {
            path = Path.Combine(folder, name);
        }

        /// <summary>
        /// The file is opened, written and closed for each line, so every record is on disk when
        /// this returns.
        /// </summary>
        internal void Append(string line)
        {
            lock (syncRoot)
            {
                using (StreamWriter writer = new StreamWriter(path, true))
                {
                    writer.WriteLine(line);
                }
            }
        }

        /// <summary>
        /// Returns no lines when the file does not exist yet.
        /// </summary>
        internal IEnumerable<string> ReadLines()
        {
            lock (syncRoot)
            {
                if (!File.Exists(path))
                {
                    return new string[0];
                }
                return File.ReadAllLines(path);
            }
        }
    }
}
