using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Localization;

namespace Activation
{
    /// <summary>
    /// The settings file with its dated revisions. Reading prefers the newest valid revision, as
    /// LogFile does; writing replaces the live file and adds a revision.
    /// </summary>
    internal class SettingsFile
    {
        /// <summary>
        /// Between the file name and the revision date, so that the date is the file's extension.
        /// </summary>
        private const char RevisionSeparator = '.';

        private readonly string _path;
        private readonly int _revisionsToKeep;

        /// <summary>
        /// The cache folder is accepted for the caller's sake; revisions stay beside the live file,
        /// where LogFile looks for them.
        /// </summary>
        internal SettingsFile(string path, int revisionsToKeep, string cacheFolder)
        {
            _path = path;
            _revisionsToKeep = revisionsToKeep;
        }

        internal IEnumerable<string> ReadLines()
        {
            string text = new LogFile(_path, _revisionsToKeep).Load();
            return Regex.Split(text, "\r\n|\n");
        }

        /// <summary>
        /// The live file ends with the end-of-file marker; the revision, named after the UTC time,
        /// ends with a checksum line over the trimmed text. Only the newest revisions are kept.
        /// </summary>
        internal void Write(string text)
        {
            text = text.Trim();
            File.WriteAllText(_path, text + Environment.NewLine + StringTable.EndOfFileMarker());
            string revision = _path + RevisionSeparator + DateTime.UtcNow.ToString(StringTable.RevisionDateFormat(), CultureInfo.InvariantCulture);
            File.WriteAllText(revision, text + Environment.NewLine + StringTable.ChecksumPrefix() + CsvFormatter.ComputeChecksum(text).ToString(CultureInfo.InvariantCulture) + StringTable.ChecksumSuffix());
            PruneRevisions();
        }

        private void PruneRevisions()
        {
            string name = Path.GetFileName(_path);
            List<string> revisions = Directory.GetFiles(Path.GetDirectoryName(_path), name + StringTable.RevisionSearchPattern())
                .Where(file => DateTime.TryParseExact(Path.GetFileName(file).Substring(name.Length).TrimStart(RevisionSeparator), StringTable.RevisionDateFormat(), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                .OrderByDescending(file => file, StringComparer.Ordinal)
                .ToList();
            foreach (string file in revisions.Skip(_revisionsToKeep))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception err)
                {
                    PowerScheduler.LogMessage(
                        StringTable.FileDeleteErrorPrefix() + file +
                        StringTable.ErrorMessageSeparator() + err.Message);
                }
            }
        }
    }
}
