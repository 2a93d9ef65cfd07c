/*
 * Exposes a fixed UTC build time and a build stamp text taken from StringTable.
 */
using System;
using System.Xml.Serialization;

namespace Sleeper
{
    public static class Timestamp
    {
        public static DateTime BuildAt => new DateTime(638541184200438818, DateTimeKind.Utc);
        public static string TimeStampedBy => Localization.StringTable.BuildStamp();
    }
}
