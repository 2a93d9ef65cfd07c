using System;

namespace Activation
{
    /// <summary>
    /// Base of the schedule entries kept one per line in the settings file: an identity and the
    /// time of the last change.
    /// </summary>
    internal class SettingsEntry
    {
        /// <summary>
        /// Separates the key/value parts of an entry. It must differ from the task separator '|',
        /// from the ',' and ' ' of day lists and from the ':' of times.
        /// </summary>
        internal const char Separator = ';';

        private const string KeyId = "Id";

        private const string KeyLastChanged = "LastChanged";

        /// <summary>
        /// Identifies the entry while the program runs, for example to keep a row selected.
        /// </summary>
        internal Guid Id = Guid.NewGuid();

        /// <summary>
        /// A new entry counts as a change.
        /// </summary>
        internal DateTime LastChanged = DateTime.Now;

        internal SettingsEntry()
        { }

        /// <summary>
        /// Reads its own keys; the others are left to the derived class.
        /// </summary>
        internal SettingsEntry(string text)
        {
            foreach (string part in text.Split(Separator))
            {
                if (SettingsParser.TryParseKeyValue(part, out string key, out string value))
                {
                    if (key == KeyId)
                    {
                        Id = Guid.Parse(value);
                    }
                    else if (key == KeyLastChanged)
                    {
                        LastChanged = SettingsParser.ParseDateTime(value);
                    }
                }
            }
        }

        internal virtual string ToSettingsString()
        {
            return SettingsParser.ToKeyText(KeyId, Id.ToString()) + Separator + SettingsParser.ToKeyText(KeyLastChanged, SettingsParser.FormatDateTime(LastChanged));
        }
    }
}
