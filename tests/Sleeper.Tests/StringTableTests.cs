/*
 * Checks that two string-table entries read as blanks: eight spaces and an empty string.
 */
using Localization;
using Xunit;

namespace Sleeper.Tests
{
    public class StringTableTests
    {
        [Fact]
        public void HiddenStringsReadAsBlanksOfTheirByteLength()
        {
            Assert.Equal(new string(' ', 8), StringTable.GetString177());
            Assert.Equal("", StringTable.GetString10());
        }
    }
}
