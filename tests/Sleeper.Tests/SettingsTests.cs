/*
 * These tests check that settings round-trip through their one-line text forms, that SettingsFile
 * writes the live file plus a bounded set of timestamped revisions that LogFile reads back with a
 * checksum, and that the licence code refuses missing, garbage or unverifiable licence files.
 * xUnit creates a new instance for each test, so each test gets its own temporary folder, and
 * Dispose deletes it. Tests that touch the licence state call LicenseManager2.InitializeChannel
 * before and after so they leave it as they found it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sleeper-settings-" + Guid.NewGuid().ToString("N"));

        public SettingsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AlarmLineRoundTripsTimesToTheTickAndEscapedProgramText()
        {
            var alarm = new TaskItem(new TimeSpan(6, 30, 0));
            alarm.Enabled = true;
            alarm.StayAwake = TimeSpan.FromMinutes(45);
            // The extra 1234567 ticks (0.1234567 s) check that times survive to the tick, not just
            // to the second.
            alarm.LastStayAwake = new DateTime(2026, 3, 1, 6, 30, 0, DateTimeKind.Local).AddTicks(1234567);
            alarm.Task.Enabled = true;
            // The target and arguments contain pipe, semicolon, percent and CRLF so that escaping
            // of separators and line breaks is exercised.
            alarm.Task.Target = "/opt/a|b;c/run%41.sh";
            alarm.Task.Arguments = "--x=1;y|z\r\nnext %";
            alarm.Task.LastRun = DateTime.Now;

            string line = alarm.ToSettingsString();
            // An alarm must stay on one line, or the line-based settings file would split it.
            Assert.DoesNotContain("\n", line);
            var loaded = new TaskItem(line);

            Assert.Equal(alarm.Id, loaded.Id);
            Assert.Equal(alarm.LastChanged, loaded.LastChanged);
            Assert.True(loaded.Enabled);
            Assert.Equal(alarm.WakeTime, loaded.WakeTime);
            Assert.Equal(alarm.StayAwake, loaded.StayAwake);
            Assert.Equal(alarm.LastStayAwake, loaded.LastStayAwake);
            Assert.Equal(alarm.Task.Target, loaded.Task.Target);
            Assert.Equal(alarm.Task.Arguments, loaded.Task.Arguments);
            Assert.Equal(alarm.Task.LastRun, loaded.Task.LastRun);
            Assert.Equal(alarm.Task.LastRun.Ticks, loaded.Task.LastRun.Ticks);
        }

        [Fact]
        public void DateTimesReadBackWithOrWithoutTheUtcMarkerAndRejectOtherText()
        {
            DateTime now = DateTime.Now;
            string text = SettingsParser.FormatDateTime(now);
            // The UtcSuffix marker is expected at the start of the formatted text, and parsing
            // must accept the text with or without it.
            Assert.StartsWith(StringTable.UtcSuffix(), text);
            Assert.Equal(now.Ticks, SettingsParser.ParseDateTime(text).Ticks);
            Assert.Equal(now.Ticks, SettingsParser.ParseDateTime(text.Substring(StringTable.UtcSuffix().Length)).Ticks);
            // DateTime.MinValue must survive the round trip as an edge case.
            Assert.Equal(DateTime.MinValue, SettingsParser.ParseDateTime(SettingsParser.FormatDateTime(DateTime.MinValue)));
            Assert.Throws<FormatException>(() => SettingsParser.ParseDateTime("yesterday"));

            // The state file is read the way ReadStateFile reads it.
            string state = StringTable.StatePrefix() + SettingsParser.FormatDateTime(now);
            Assert.Equal(now, SettingsParser.ParseDateTime(SettingsParser.TrimSuffix(state, StringTable.StateKey(), true)));
        }

        [Fact]
        public void AppSettingsRoundTripNestedPlacementsAndLists()
        {
            var settings = new AppSettings();
            settings.GraphDays = 7;
            settings.MainWindowState = System.Windows.Forms.FormWindowState.Minimized;
            settings.SleepCountdownDuration = TimeSpan.FromSeconds(95);
            // The negative X checks that signs survive the point format.
            settings.ManagePoliciesDialogLocation = new Point(-20, 35);
            settings.SeriesExcluded = new System.Collections.Generic.List<string> { "Default", "Idle plan" };
            settings.SleepJournalWindowGeometry = new WindowPlacement(new Size(640, 480), new Point(12, 34), false);

            var loaded = new AppSettings(settings.ToSettingsString());

            Assert.Equal(7, loaded.GraphDays);
            Assert.Equal(System.Windows.Forms.FormWindowState.Minimized, loaded.MainWindowState);
            Assert.Equal(TimeSpan.FromSeconds(95), loaded.SleepCountdownDuration);
            Assert.Equal(new Point(-20, 35), loaded.ManagePoliciesDialogLocation);
            Assert.Equal(new[] { "Default", "Idle plan" }, loaded.SeriesExcluded);
            // A default, empty list must read back empty, not as one empty entry.
            Assert.Empty(new AppSettings(new AppSettings().ToSettingsString()).SeriesExcluded);
            Assert.Equal(new Size(640, 480), loaded.SleepJournalWindowGeometry.size);
            Assert.Equal(new Point(12, 34), loaded.SleepJournalWindowGeometry.location);
            Assert.False(loaded.SleepJournalWindowGeometry.visible);
            // A bare number for the dialog size key is rejected with ArgumentException rather than
            // ignored.
            Assert.Throws<ArgumentException>(() => new AppSettings(StringTable.ManagePoliciesDialogSizeKey() + "=12"));
        }

        [Fact]
        public void SettingsFileWritesLiveFileAndChecksummedRevisionsAndKeepsTheNewest()
        {
            string path = Path.Combine(folder, "settings.txt");
            // The names use yyyyMMdd_HHmmss stamps, so ordinal order is also time order.
            string[] old = { "20200101_000000", "20210101_000000", "20220101_000000", "20230101_000000" };
            foreach (string date in old)
            {
                File.WriteAllText(path + "." + date, "old" + Environment.NewLine + StringTable.EndOfFileMarker());
            }
            // With 3 as the revision count, the 4 old files plus the new one leave 3, dropping
            // 20200101 and 20210101.
            var store = new SettingsFile(path, 3, folder);
            string text = "A:x=1;y=2" + Environment.NewLine + Environment.NewLine + "B:z=3";

            store.Write(text);

            // ReadLines must keep the blank middle line and must not return the end-of-file
            // marker.
            Assert.Equal(new[] { "A:x=1;y=2", "", "B:z=3" }, store.ReadLines());
            Assert.EndsWith(StringTable.EndOfFileMarker(), File.ReadAllText(path));
            // The "2*" pattern matches only revision names, not the live file itself; the newly
            // written revision sorts last because its stamp is the current time.
            string[] revisions = Directory.GetFiles(folder, "settings.txt.2*").OrderBy(f => f, StringComparer.Ordinal).ToArray();
            Assert.Equal(3, revisions.Length);
            // After sorting, index 0 is 20220101, index 1 is 20230101 and index 2 is the revision
            // just written.
            Assert.EndsWith("settings.txt.20230101_000000", revisions[1]);

            // The new revision passes LogFile's checksum test; a changed byte fails it.
            MethodInfo read = typeof(LogFile).GetMethod("ReadSettingsFile", BindingFlags.NonPublic | BindingFlags.Instance);
            var reader = new LogFile(path, 3);
            Assert.Equal(text, read.Invoke(reader, new object[] { revisions[2] }));
            File.WriteAllText(revisions[2], File.ReadAllText(revisions[2]).Replace("z=3", "z=4"));
            Assert.Equal(string.Empty, read.Invoke(reader, new object[] { revisions[2] }));
        }

        [Fact]
        public void LicenceCheckRefusesWithoutALicenceFile()
        {
            TestHost.Start();
            // Resets the licence state so that no licence loaded by another test is seen.
            LicenseManager2.InitializeChannel();
            var refused = Assert.Throws<ApplicationException>(() => PowerScheduler.ValidateLicense());
            Assert.Equal(StringTable.LicenseInvalidMessage(), refused.Message);
        }

        [Fact]
        public void GarbageOrWronglySignedLicenceFilesGiveNoLicence()
        {
            string stem = Path.Combine(folder, "licence");
            string licencePath = stem + StringTable.GetString148();
            // A fixed seed makes the random signature and modulus the same on every run.
            var random = new Random(7);
            byte[] signature = new byte[128];
            random.NextBytes(signature);
            byte[] payload = Encoding.UTF8.GetBytes("fingerprint|owner|expiry|issued|product|1.2.0|Validated");
            byte[] signed = signature.Concat(payload).ToArray();
            try
            {
                RandomFileReader.InitializeReaders();
                LicenseManager2.InitializeChannel();
                // 600 bytes of 'x' are not a valid encrypted licence, so loading returns the
                // GetString10 value and verification fails.
                File.WriteAllBytes(licencePath, Encoding.UTF8.GetBytes(new string('x', 600)));
                Assert.Equal(StringTable.GetString10(), LicenseManager2.LoadLicenseText(stem));
                Assert.False(LicenseManager2.VerifyLicense(LicenseManager2.LoadLicenseText(stem), StringTable.GetString177()));

                // A file that decrypts, but whose signature does not verify: with the program's key and
                // with a key that is loaded but does not match.
                File.WriteAllBytes(licencePath, LicenseManager2.Encrypt(signed));
                // Encrypt and Decrypt must round-trip the signed bytes exactly.
                Assert.Equal(signed, LicenseManager2.Decrypt(File.ReadAllBytes(licencePath)));
                Assert.Equal(StringTable.GetString10(), LicenseManager2.LoadLicenseText(stem));
                Assert.Null(LicenseManager2.ExtractVerifiedPayload(signed));
                byte[] modulus = new byte[128];
                random.NextBytes(modulus);
                // Setting the modulus's top bit and clearing the signature's makes the signature,
                // read as a big-endian number, smaller than the modulus, as RSA requires.
                modulus[0] |= 0x80;
                // Concat and ToArray made signed a separate array, so this change does not touch
                // signature.
                signed[0] &= 0x7f;
                LicenseManager2.signer.hc("<RSAKeyValue><Modulus>" + Convert.ToBase64String(modulus) + "</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>");
                Assert.Null(LicenseManager2.ExtractVerifiedPayload(signed));
                // The bare 128-byte signature, with no payload after it, must throw
                // CryptographicException rather than return null.
                Assert.Throws<System.Security.Cryptography.CryptographicException>(() => LicenseManager2.ExtractVerifiedPayload(signature));
            }
            finally
            {
                // Runs even after a failed assert, so later tests do not see the key or channel
                // state set here.
                LicenseManager2.InitializeChannel();
            }
        }
    }
}
