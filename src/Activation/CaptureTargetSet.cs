using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Activation
{
    /// <summary>
    /// The capture targets and their run files, kept in the data folder the engine creates at start:
    /// one folder per target, one CSV file per run.
    /// </summary>
    internal class CaptureTargetSet
    {
        private const string CsvHeader = "Time,CPU,Disk,Network";

        internal List<CaptureTarget> Targets = new List<CaptureTarget>();

        internal string GetDirectoryPath()
        {
            return PowerScheduler.GetDataFilePath;
        }

        internal string GetDisplayName()
        {
            return GetDirectoryPath();
        }

        private string GetRunPath(CaptureTarget target, CaptureRun run)
        {
            return Path.Combine(GetDirectoryPath(), target.GetFolderName(), run.GetDirectoryName());
        }

        /// <summary>
        /// Writes the whole run, so it may be called again as the run grows.
        /// </summary>
        internal void SaveRun(CaptureTarget target, CaptureRun run)
        {
            List<string> lines = new List<string> { CsvHeader };
            lock (target)
            {
                lines.AddRange(run.Records.Select(record => record.ToCsvLine()));
            }
            Directory.CreateDirectory(Path.Combine(GetDirectoryPath(), target.GetFolderName()));
            File.WriteAllLines(GetRunPath(target, run), lines);
        }

        /// <summary>
        /// Sets the runs of every target to those of its files, oldest first. A run starts and
        /// ends with its first and last sample; a file that cannot be read is logged and left out.
        /// </summary>
        internal void LoadRuns()
        {
            foreach (CaptureTarget target in Targets)
            {
                List<CaptureRun> runs = new List<CaptureRun>();
                string folder = Path.Combine(GetDirectoryPath(), target.GetFolderName());
                foreach (string file in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.csv") : new string[0])
                {
                    try
                    {
                        List<CaptureRecord> records = File.ReadAllLines(file).Skip(1).Select(CaptureRecord.Parse).ToList();
                        if (records.Count > 0)
                        {
                            CaptureRun run = new CaptureRun(records[0].Time);
                            run.Ended = records[records.Count - 1].Time;
                            run.Records = records;
                            runs.Add(run);
                        }
                    }
                    catch (Exception e)
                    {
                        PowerScheduler.LogMessage(file + ": " + e.Message);
                    }
                }
                lock (target)
                {
                    target.Runs = runs.OrderBy(run => run.Started).ToList();
                }
            }
        }

        /// <summary>
        /// Removes the runs from every target and, when asked, deletes their files.
        /// </summary>
        internal void RemoveRuns(List<CaptureRun> runs, bool deleteFiles)
        {
            foreach (CaptureTarget target in Targets)
            {
                lock (target)
                {
                    target.Runs.RemoveAll(runs.Contains);
                }
                if (deleteFiles)
                {
                    foreach (string path in runs.Select(run => GetRunPath(target, run)).Where(File.Exists))
                    {
                        File.Delete(path);
                    }
                }
            }
        }
    }
}
