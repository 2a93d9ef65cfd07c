using System.Collections.Generic;
using Localization;

namespace Activation
{
    /// <summary>
    /// The monitor settings: the hosts kept awake, by address or by name, and whether keep-alive is
    /// on. Stored in the settings file's "MonitorSettings:" line.
    /// </summary>
    internal class DisplaySettings
    {
        private const string KeepAliveEnabledName = "keepAliveEnabled";
        private const string AddressesName = "addresses";
        private const string HostNamesName = "hostNames";
        private const char ListSeparator = ',';

        internal bool KeepAliveEnabled = false;
        internal List<AddressPair> Addresses = new List<AddressPair>();
        internal List<string> HostNames = new List<string>();

        internal DisplaySettings()
        { }

        /// <summary>
        /// Unknown keys and malformed values are skipped and never throw, since a throw would
        /// abandon the whole settings file.
        /// </summary>
        internal DisplaySettings(string text)
        {
            foreach (string part in text.Split(';'))
            {
                if (SettingsParser.TryParseKeyValue(part, out var key, out var value))
                {
                    if (key == KeepAliveEnabledName)
                    {
                        bool.TryParse(value, out KeepAliveEnabled);
                    }
                    else if (key == AddressesName)
                    {
                        foreach (string item in SettingsParser.SplitItems(value, ListSeparator, true))
                        {
                            if (AddressPair.TryParse(item, out var pair))
                            {
                                Addresses.Add(pair);
                            }
                        }
                    }
                    else if (key == HostNamesName)
                    {
                        HostNames.AddRange(SettingsParser.SplitItems(value, ListSeparator, true));
                    }
                }
            }
        }

        internal string ToSettingsString()
        {
            return SettingsParser.ToKeyFlag(KeepAliveEnabledName, KeepAliveEnabled)
                + StringTable.SettingsSeparator() + SettingsParser.ToKeyText(AddressesName, string.Join(ListSeparator.ToString(), Addresses))
                + StringTable.SettingsSeparator() + SettingsParser.ToKeyText(HostNamesName, string.Join(ListSeparator.ToString(), HostNames));
        }
    }
}
