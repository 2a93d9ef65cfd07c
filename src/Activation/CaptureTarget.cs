using System.Collections.Generic;

namespace Activation
{
    /// <summary>
    /// What a capture records, with its runs. Code that reads or changes the runs locks the target.
    /// </summary>
    internal class CaptureTarget
    {
        internal string Name;
        internal List<CaptureRun> Runs = new List<CaptureRun>();

        internal CaptureTarget(string name)
        {
            Name = name;
        }

        internal string GetFolderName()
        {
            return Name;
        }
    }
}
