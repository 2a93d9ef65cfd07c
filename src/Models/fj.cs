using System;
using Localization;

namespace Models
{
    /// <summary>
    /// Base of the pilcrow-delimited records: the first four fields of a line. Derived records add
    /// their own fields after these.
    /// </summary>
    internal class fj
    {
        private const int FieldCount = 4;

        private readonly string[] fields = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };

        internal fj()
        { }

        internal fj(string line)
        {
            string[] record = line.Split('¶');
            for (int index = 0; index < FieldCount && index < record.Length; index++)
            {
                fields[index] = record[index];
            }
        }

        public override string ToString()
        {
            return string.Join(StringTable.fva(), fields);
        }
    }
}
