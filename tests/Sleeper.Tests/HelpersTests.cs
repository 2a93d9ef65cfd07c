/*
 * Tests a strict dotted-quad IPv4 parser, a select-all check box and a time picker.
 * AddressParser.cmu reports success through its return value and, on failure, leaves its out
 * address null. AllItemsCheckBox keeps no item list of its own; it reads and changes the items
 * only through delegates the test supplies. TimePicker clamps a time of day to its range and drops
 * the seconds. The two UI tests run inside TestHost.Ui because they create controls.
 */
using System;
using System.Net;
using System.Windows.Forms;
using Xunit;

namespace Sleeper.Tests
{
    public class HelpersTests
    {
        [Theory]
        [InlineData("192.168.1.10", "192.168.1.10")]
        [InlineData("0.0.0.0", "0.0.0.0")]
        [InlineData("255.255.255.255", "255.255.255.255")]
        // Leading zeros are decimal, not octal as IPAddress.Parse would read them (010 -> 8).
        [InlineData("192.168.001.010", "192.168.1.10")]
        public void StrictIPv4ParserReadsDottedQuads(string text, string expected)
        {
            IPAddress address;
            // The expected address comes from IPAddress.Parse on text without leading zeros, where
            // decimal and octal readings agree.
            Assert.True(AddressParser.cmu(text, out address));
            Assert.Equal(IPAddress.Parse(expected), address);
        }

        /// <summary>
        /// Each case breaks one rule. A valid address has exactly four parts, each one to three
        /// ASCII decimal digits from 0 to 255, with no sign, space, hex prefix or other character,
        /// and empty or null input fails. Four digits are refused even as 0001.
        /// </summary>
        [Theory]
        [InlineData("10")]
        [InlineData("1.2")]
        [InlineData("1.2.3")]
        [InlineData("1.2.3.4.5")]
        [InlineData("1..2.3")]
        [InlineData("300.1.1.1")]
        [InlineData("1.2.3.256")]
        [InlineData("1.2.3.0001")]
        [InlineData("1.2.3.-4")]
        [InlineData("1.2.3.+4")]
        [InlineData(" 1.2.3.4")]
        [InlineData("1.2.3.4 ")]
        [InlineData("a.b.c.d")]
        [InlineData("0x1.2.3.4")]
        [InlineData("\uFF11.2.3.4")]
        [InlineData("")]
        [InlineData(null)]
        public void StrictIPv4ParserRejectsEverythingElse(string text)
        {
            IPAddress address;
            Assert.False(AddressParser.cmu(text, out address));
            // A failed parse leaves the out address null rather than partly filled.
            Assert.Null(address);
        }

        /// <summary>
        /// Exposes the protected OnClick so a test can click the box the way a user does, without a
        /// mouse.
        /// </summary>
        private class ClickableAllItemsCheckBox : AllItemsCheckBox
        {
            internal void UserClick()
            {
                OnClick(EventArgs.Empty);
            }
        }

        [Fact]
        public void AllItemsCheckBoxFollowsTheItemsAndAClickSetsThemAll()
        {
            TestHost.Ui(() =>
            {
                bool[] items = new bool[3];
                using (var box = new ClickableAllItemsCheckBox())
                {
                    box.Text = "All";
                    // The box asks these delegates for the item count and the selected count, and
                    // calls SetSelectedItems to change every item at once.
                    box.GetNumberOfItems = () => items.Length;
                    box.GetNumberOfSelectedItems = () => Array.FindAll(items, i => i).Length;
                    box.SetSelectedItems = value => { for (int i = 0; i < items.Length; i++) items[i] = value; };
                    box.NoneSelectedStateLabel = "None";

                    // With no item selected, the box is unchecked and its text switches to
                    // NoneSelectedStateLabel.
                    box.SetCheckState(false);
                    Assert.Equal(CheckState.Unchecked, box.CheckState);
                    Assert.Equal("None", box.Text);

                    items[1] = true;
                    // One of three selected gives the mixed state and puts the normal text back.
                    box.SetCheckState(false);
                    Assert.Equal(CheckState.Indeterminate, box.CheckState);
                    Assert.Equal("All", box.Text);

                    // From the mixed state a click selects all, a second click clears all.
                    box.UserClick();
                    Assert.Equal(new[] { true, true, true }, items);
                    Assert.Equal(CheckState.Checked, box.CheckState);
                    box.UserClick();
                    Assert.Equal(new[] { false, false, false }, items);
                    Assert.Equal(CheckState.Unchecked, box.CheckState);

                    // With zero items the box is disabled.
                    box.GetNumberOfItems = () => 0;
                    box.SetCheckState(false);
                    Assert.False(box.Enabled);
                }
            });
        }

        [Fact]
        public void TimePickerKeepsTheTimeInsideItsRangeToTheMinute()
        {
            TestHost.Ui(() =>
            {
                using (var picker = new TimePicker())
                {
                    // Range 06:00 to 22:00: a time above it becomes the maximum (23:30 to 22:00),
                    // and one below becomes the minimum (01:00 to 06:00).
                    picker.MinValue = new TimeSpan(6, 0, 0);
                    picker.MaxValue = new TimeSpan(22, 0, 0);
                    picker.Value = new DateTime(2024, 5, 14, 12, 0, 0);

                    picker.SetValue(new TimeSpan(23, 30, 0));
                    Assert.Equal(new TimeSpan(22, 0, 0), picker.GetValue());
                    picker.SetValue(new TimeSpan(1, 0, 0));
                    Assert.Equal(new TimeSpan(6, 0, 0), picker.GetValue());
                    // 07:45:59 loses its seconds and becomes 07:45, and the picker's date stays
                    // the one set at the start.
                    picker.SetValue(new TimeSpan(7, 45, 59));
                    Assert.Equal(new TimeSpan(7, 45, 0), picker.GetValue());
                    Assert.Equal(new DateTime(2024, 5, 14), picker.Value.Date);
                }
            });
        }
    }
}
