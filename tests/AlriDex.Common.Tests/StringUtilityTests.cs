/*
 * Checks PadRight, which pads text to a column width counted in Shift_JIS bytes. It also checks
 * the message helpers that fill numbered %s markers with their arguments.
 */
using Xunit;

namespace AlriDex.Common.Tests
{
    public class StringUtilityTests
    {
        [Theory]
        [InlineData("あa", 6, "あa   ")]       // a double-byte character takes two columns
        [InlineData("あああ", 4, "あああ")]      // wider than the width: left as it is
        [InlineData(null, 3, "")]
        public void PadRightCountsShiftJisColumns(string text, int width, string expected)
        {
            // A null text gives an empty string instead of padding out to the width.
            Assert.Equal(expected, StringUtility.PadRight(text, width));
        }

        [Fact]
        public void MessagesAreFilledByNumberAndByMarker()
        {
            Assert.Equal("残り3日 (2030/01/02まで) ", CommonParams.ライセンス_残り期間.GetMessage("3", "2030/01/02"));
            // Markers without a matching argument stay as written: %s03 has no third argument, and
            // a null argument array leaves the whole text unchanged.
            Assert.Equal("x=A, y=B %s03", StringUtility.GetFormatAryMessage("x=%s01, y=%s02 %s03", "A", "B"));
            Assert.Equal("x=%s01", StringUtility.GetFormatAryMessage("x=%s01", null));
        }
    }
}
