/*
 * Checks both directions of the number-list format. ParseNumberList expands items and a-b ranges
 * into a sorted list, and CombineNumberList folds consecutive values back into ranges.
 */
namespace TVDataSourceLib.Tests
{
    using System;
    using System.Collections.Generic;
    using Xunit;

    /// <summary>
    /// Number lists such as "1,3-6,8-11", read and written.
    /// </summary>
    public class ParseHelperTests
    {
        [Fact]
        public void ParseNumberList_ExpandsRanges()
        {
            Assert.Equal(new[] { 1, 3, 4, 5, 6, 8, 9, 10, 11 }, ParseHelper.ParseNumberList("1,3-6,8-11"));
        }

        [Fact]
        public void ParseNumberList_SortsAndAcceptsEmptyText()
        {
            Assert.Equal(new[] { 1, 2, 8 }, ParseHelper.ParseNumberList("8,1-2"));
            // Empty text gives an empty list, not an error.
            Assert.Empty(ParseHelper.ParseNumberList(string.Empty));
        }

        [Fact]
        public void ParseNumberList_RejectsReversedRange()
        {
            // A range whose start is greater than its end is rejected, not reversed.
            Assert.Throws<ArgumentOutOfRangeException>(() => ParseHelper.ParseNumberList("6-3"));
        }

        [Fact]
        public void CombineNumberList_WritesRunsAsRanges()
        {
            var numbers = new List<int> { 8, 1, 3, 4, 5 };

            Assert.Equal("1,3-5,8", ParseHelper.CombineNumberList(numbers));
            // The caller's list is still unsorted after the call.
            Assert.Equal(new[] { 8, 1, 3, 4, 5 }, numbers);
        }

        [Fact]
        public void CombineNumberList_KeepsDuplicatesOutOfRuns()
        {
            // The repeated 1 is written on its own and the run restarts from the second 1, so the
            // result is not "1-2".
            Assert.Equal("1,1-2", ParseHelper.CombineNumberList(new[] { 1, 1, 2 }));
        }
    }
}
