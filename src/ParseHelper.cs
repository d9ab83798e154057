/*
 * Converts between comma-separated number lists with dash ranges and sorted integer lists, used
 * for channel subscriptions and blackout regions. ParseNumberList expands text into individual
 * numbers, and CombineNumberList does the reverse by collapsing runs of consecutive values back
 * into ranges.
 */
namespace TVDataSourceLib
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Parses input text like "1,3-6,8-11"
    /// into a list of all the numbers inside the text.
    /// </summary>
    public class ParseHelper
    {
        /// <summary>
        /// Parses number lists.
        /// </summary>
        /// <param name="text">Contains the list of numbers.</param>
        /// <returns>List of numbers.</returns>
        public static List<int> ParseNumberList(string text)
        {
            var numbers = new List<int>();
            // Empty entries are dropped, so "" or ",," yields an empty list.
            var smallerRanges = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var range in smallerRanges)
            {
                var numbersInRange = range.Split('-');
                var from = int.Parse(numbersInRange[0]);
                // A lone number is a one-item range; "3-6" gives from 3 and to 6, and
                // Enumerable.Range(3, 4) then adds 3, 4, 5 and 6.
                var to = (numbersInRange.Length > 1 ? int.Parse(numbersInRange[1]) : from);
                numbers.AddRange(Enumerable.Range(from, to - from + 1));
            }

            // The result is sorted but not de-duplicated: "4,1-4" gives 1, 2, 3, 4, 4.
            numbers.Sort();
            return numbers;
        }

        /// <summary>
        /// Combines number lists.
        /// </summary>
        /// <param name="numbers">Numbers to combine.</param>
        /// <returns>String containing the result.</returns>
        public static string CombineNumberList(IEnumerable<int> numbers)
        {
            var sb = new StringBuilder();
            // Copying before sorting leaves the caller's sequence unchanged.
            var sortedNumbers = numbers.ToList();
            sortedNumbers.Sort();
            for (int i = 0; i < sortedNumbers.Count; ++i)
            {
                var rangeStart = sortedNumbers[i];
                var last = rangeStart;
                if (i != 0)
                {
                    sb.Append(',');
                }

                // Advances i while the next value is exactly one greater, so [3,4,5,8] stops at 5
                // with last set to 5, and the for loop's increment then moves on to 8.
                while (i < sortedNumbers.Count - 1)
                {
                    var value = sortedNumbers[i];
                    var next = sortedNumbers[i + 1];
                    if (value + 1 != next)
                    {
                        break;
                    }

                    last = next;
                    i++;
                }

                // A run of one prints a single number, so [1,3,4,5,8] yields "1,3-5,8". Equal
                // neighbours break a run, so [1,1,2] yields "1,1-2".
                if (rangeStart == last)
                {
                    sb.Append(rangeStart);
                }
                else
                {
                    sb.Append(rangeStart);
                    sb.Append("-");
                    sb.Append(last);
                }
            }

            return sb.ToString();
        }
    }
}
