/*
 * These tests drive the monitors window and its add-by-address and add-by-name dialogs through
 * reflection on private controls, and check the shared PowerScheduler.Display state, the saved
 * settings line, and the UDP packets the keep-alive worker sends. Modal dialogs are opened with
 * TestHost.UiAsync so the test thread can go on while they block the UI thread. The test thread
 * then finds them with WaitForForm and answers any message box through ClickOk. Tests that add
 * monitors remove them again, either through the window or in a finally block, because
 * PowerScheduler state outlives each test.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Activation;
using Localization;
using Models;
using Xunit;

namespace Sleeper.Tests
{
    public class MonitorTests
    {
        private static T WaitForForm<T>() where T : Form
        {
            // TestHost.WaitForForm returns a plain Form, so the cast throws if the predicate ever
            // matches another type.
            return (T)TestHost.WaitForForm(form => form is T);
        }

        /// <summary>Opens the monitors window from the main window's tool strip.</summary>
        private static MonitorsForm Open()
        {
            return TestHost.Ui(() =>
            {
                // Single() on the next line throws unless clicking the tool strip item leaves
                // exactly one MonitorsForm open.
                TestHost.Form.Controls.OfType<ToolStrip>().First().Items["monitorsButton"].PerformClick();
                return Application.OpenForms.OfType<MonitorsForm>().Single();
            });
        }

        /// <summary>Clicks the dialog's OK button; returns the text of the message box it shows (answered), or null.</summary>
        private static string ClickOk(Form dialog, DialogResult answer)
        {
            // The click runs asynchronously because a message box shown by OK is modal and would
            // block a synchronous UI call until it closes.
            Task click = TestHost.UiAsync(() => TestHost.Field<Button>(dialog, "okButton").PerformClick());
            Form box = null;
            // Polls until the click has finished or a form whose type name contains MessageBoxForm
            // is open; box is assigned inside the lambda. Finishing first, or WaitFor giving up,
            // is taken to mean no message box was shown, and the method returns null.
            if (!TestHost.WaitFor(() => click.IsCompleted || (box = TestHost.Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().FullName.Contains("MessageBoxForm")))) != null, 10) || box == null)
            {
                Assert.True(click.Wait(TimeSpan.FromSeconds(5)));
                return null;
            }
            // The text is read from the box's private field before DialogResult is set, because
            // setting DialogResult closes the modal box and lets the pending click complete.
            string text = TestHost.Ui(() => { string t = TestHost.Field<string>(box, "msgbox_text"); box.DialogResult = answer; return t; });
            Assert.True(click.Wait(TimeSpan.FromSeconds(10)));
            return text;
        }

        private static void Remove(MonitorsForm form, object item)
        {
            TestHost.Ui(() =>
            {
                // The remove button acts on the current selection, so the item is selected first
                // in the same UI call.
                TestHost.Field<ListBox>(form, "hostListBox").SelectedItem = item;
                TestHost.Field<Button>(form, "removeButton").PerformClick();
            });
        }

        [Fact]
        public void AddByAddressRefusesMalformedAddressesAndKeepsAGoodOne()
        {
            TestHost.Start();
            MonitorsForm form = Open();
            Assert.Empty(TestHost.Ui(() => TestHost.Misplaced(form)));
            // The address dialog is modal, so it is opened asynchronously and found afterwards;
            // the add task completes only once the dialog closes.
            Task add = TestHost.UiAsync(() => TestHost.Field<Button>(form, "addAddressButton").PerformClick());
            AddMonitorIPDialog dialog = WaitForForm<AddMonitorIPDialog>();
            TextBox address = TestHost.Field<TextBox>(dialog, "addressTextBox");
            // OK with the address box still empty must produce the dsj message.
            Assert.Equal(StringTable.dsj(), ClickOk(dialog, DialogResult.OK));
            // A doubled dot, an octet above 255 and a lone number must each produce the dsk
            // message and leave the dialog open.
            foreach (string bad in new[] { "1..2", "300.1.1.1", "10" })
            {
                TestHost.Ui(() => address.Text = bad);
                Assert.Equal(StringTable.dsk(), ClickOk(dialog, DialogResult.OK));
                Assert.True(TestHost.Ui(() => dialog.Visible), bad + " closed the dialog");
            }
            TestHost.Ui(() => { address.Text = "127.0.0.2"; TestHost.Field<TextBox>(dialog, "broadcastTextBox").Text = "127.255.255.255"; });
            // A null result means OK showed no message box, so the pair was accepted and the
            // dialog closed.
            Assert.Null(ClickOk(dialog, DialogResult.OK));
            Assert.True(add.Wait(TimeSpan.FromSeconds(10)));

            // Single fails if the pair was stored twice or not at all.
            AddressPair added = PowerScheduler.Display.Addresses.Single(p => p.ToString() == "127.0.0.2/127.255.255.255");
            Assert.Contains(added, TestHost.Ui(() => TestHost.Field<ListBox>(form, "hostListBox").Items.Cast<object>().ToList()));
            // The next start reads the saved monitor line back.
            string line = PowerScheduler.SettingsStore.ReadLines().Single(l => l.StartsWith(StringTable.DisplaySettingsPrefix()));
            DisplaySettings restarted = new DisplaySettings(SettingsParser.TrimSuffix(line, StringTable.DisplaySettingsKey(), true));
            Assert.Contains("127.0.0.2/127.255.255.255", restarted.Addresses.Select(p => p.ToString()));

            // Removal through the window must also remove the pair from the shared Display list.
            Remove(form, added);
            Assert.DoesNotContain(added, PowerScheduler.Display.Addresses);
            TestHost.Ui(() => form.Close());
        }

        [Fact]
        public void AddByNameScansThisMachineAndAsksAboutUnresolvedNames()
        {
            TestHost.Start();
            MonitorsForm form = Open();
            Task add = TestHost.UiAsync(() => TestHost.Field<Button>(form, "addNameButton").PerformClick());
            AddMonitorNameDialog dialog = WaitForForm<AddMonitorNameDialog>();
            ListBox hosts = TestHost.Field<ListBox>(dialog, "hostListBox");
            TextBox name = TestHost.Field<TextBox>(dialog, "nameTextBox");
            // Scanning fills the dialog's host list, and this machine must appear in it as
            // localhost.
            TestHost.Ui(() => TestHost.Field<Button>(dialog, "scanButton").PerformClick());
            Assert.Contains("localhost", TestHost.Ui(() => hosts.Items.Cast<string>().ToList()));

            // OK with an empty name must produce the dsx message.
            Assert.Equal(StringTable.dsx(), ClickOk(dialog, DialogResult.OK));
            // 0.0.0.0 is refused by the resolver itself, without a lookup on the network.
            TestHost.Ui(() => name.Text = "0.0.0.0");
            // The box for an unresolved name is answered No, and the dialog must then stay open.
            Assert.Equal(StringTable.dsw(), ClickOk(dialog, DialogResult.No));
            Assert.True(TestHost.Ui(() => dialog.Visible));
            // Selecting a scanned host copies it into the name box, so OK then adds localhost
            // without any message.
            TestHost.Ui(() => hosts.SelectedItem = "localhost");
            Assert.Equal("localhost", TestHost.Ui(() => name.Text));
            Assert.Null(ClickOk(dialog, DialogResult.OK));
            Assert.True(add.Wait(TimeSpan.FromSeconds(10)));

            Assert.Contains("localhost", PowerScheduler.Display.HostNames);
            Assert.Contains("localhost", TestHost.Ui(() => TestHost.Field<ListBox>(form, "hostListBox").Items.Cast<object>().ToList()));
            Remove(form, "localhost");
            Assert.DoesNotContain("localhost", PowerScheduler.Display.HostNames);
            TestHost.Ui(() => form.Close());
        }

        [Fact]
        public void KeepAliveSendsMagicPacketsToEachMonitorUntilTurnedOff()
        {
            TestHost.Start();
            AddressPair pair = new AddressPair(IPAddress.Parse("127.0.0.2"), IPAddress.Parse("127.255.255.255"));
            // The monitor lists are changed under PowerScheduler.StateLock because they are shared
            // state that other code also takes this lock for.
            lock (PowerScheduler.StateLock)
            {
                PowerScheduler.Display.Addresses.Add(pair);
                PowerScheduler.Display.HostNames.Add("localhost");
            }
            MonitorsForm form = Open();
            CheckBox keepAlive = TestHost.Field<CheckBox>(form, "keepAliveCheckBox");
            using (UdpClient receiver = new UdpClient(new IPEndPoint(IPAddress.Any, 9)))
            {
                // With a 10000 ms timeout, a packet that never arrives makes Receive throw and
                // fail the test instead of hanging it.
                receiver.Client.ReceiveTimeout = 10000;
                try
                {
                    TestHost.Ui(() => keepAlive.Checked = true);
                    Assert.True(PowerScheduler.Display.KeepAliveEnabled);
                    // 6 bytes of 0xFF followed by 16 × 6 = 96 zero bytes, 102 bytes in all.
                    byte[] expected = Enumerable.Repeat((byte)0xFF, 6).Concat(new byte[16 * 6]).ToArray();
                    IPEndPoint from = null;
                    // One packet for the address monitor (to its broadcast address), one for the name monitor.
                    Assert.Equal(expected, receiver.Receive(ref from));
                    Assert.Equal(expected, receiver.Receive(ref from));
                    FieldInfo resolver = typeof(HostAddressCache).GetField("co_hostResolutionThread", BindingFlags.NonPublic | BindingFlags.Static);
                    // The name resolver thread must be a background thread, so it cannot keep the
                    // process alive.
                    Assert.True(((Thread)resolver.GetValue(null)).IsBackground);

                    // The worker is captured before unchecking, because PowerScheduler.KeepAlive
                    // becomes null afterwards.
                    KeepAliveWorker worker = PowerScheduler.KeepAlive;
                    TestHost.Ui(() => keepAlive.Checked = false);
                    Assert.Null(PowerScheduler.KeepAlive);
                    Assert.False(TestHost.Field<Thread>(worker, "thread").IsAlive);
                    Assert.Null(resolver.GetValue(null));
                    // Turning keep-alive off must also rewrite the saved display settings line
                    // with the flag false.
                    Assert.Contains(SettingsParser.ToKeyFlag("keepAliveEnabled", false), PowerScheduler.SettingsStore.ReadLines().First(l => l.StartsWith(StringTable.DisplaySettingsPrefix())));
                }
                finally
                {
                    // Cleanup runs even after a failed assert, so later tests do not inherit
                    // keep-alive or these two monitors.
                    TestHost.Ui(() => keepAlive.Checked = false);
                    lock (PowerScheduler.StateLock)
                    {
                        PowerScheduler.Display.Addresses.Remove(pair);
                        PowerScheduler.Display.HostNames.Remove("localhost");
                    }
                    TestHost.Ui(() => form.Close());
                }
            }
        }

        [Fact]
        public void MonitorSettingsSkipMalformedEntries()
        {
            // Exercises each skip rule at once: a non-boolean flag, an address entry with no
            // broadcast part, a bare word, an empty host name and an unknown key.
            DisplaySettings settings = new DisplaySettings("keepAliveEnabled=maybe;addresses=127.0.0.5/127.0.0.255,junk,1.2.3.4;hostNames=alpha,,beta;other=1");
            Assert.False(settings.KeepAliveEnabled);
            Assert.Equal(new[] { "127.0.0.5/127.0.0.255" }, settings.Addresses.Select(p => p.ToString()));
            Assert.Equal(new[] { "alpha", "beta" }, settings.HostNames);
            DisplaySettings again = new DisplaySettings(settings.ToSettingsString());
            // Serialising, parsing and serialising again must give the same string, so nothing is
            // lost or reordered once malformed entries are dropped.
            Assert.Equal(settings.ToSettingsString(), again.ToSettingsString());
        }
    }
}
