using Localization;

namespace Sleeper
{
    internal static class About
    {
        /// <summary>
        /// The product prefix of window titles, as in Product + Text.
        /// </summary>
        internal static string Product
        {
            get { return StringTable.TitlePrefix(); }
        }
    }
}
