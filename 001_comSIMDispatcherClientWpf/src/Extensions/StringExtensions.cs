using System;
using GARVAZA.Shared.Extensions;

namespace com.SIMDispatcher.Client.Wpf.Extensions
{
    /// <summary>
    /// Provides extension methods for string manipulation scenarios specific to SIM Dispatcher.
    /// </summary>
    /// <remarks>The methods in this static class enhance string objects with additional formatting
    /// capabilities 
    /// central to SIM Dispatcher workflows. These extensions are intended for internal use within
    /// 
    /// SIM Dispatcher applications and should be used consistently to ensure uniform string handling throughout the
    /// 
    /// codebase.</remarks>
    internal static class StringExtensions
    {
        /// <summary>
        /// Processes the specified string by replacing embedded placeholders for random text and numbers with
        /// randomized values, then normalizes whitespace.
        /// </summary>
        /// <remarks>Supported placeholder formats include:
        /// <list type="bullet">
        /// <item>{RandomText:option1|option2|...} - replaces with a randomly selected option</item>
        /// <item>{RandomNumber:min|max} - replaces with a random integer from min up to, but not including, max</item>
        /// </list>
        /// Spaces before periods and commas are removed and runs of whitespace are collapsed to a single space.
        /// </remarks>
        internal static string UseSyntax(this string str)
        {
            // A new Random is created on each call; two calls very close together may draw the
            // same values.
            Random random = new Random();
            // Splitting on '{' gives one segment per placeholder. "Go {RandomNumber:1|4} km" gives
            // "Go " and "RandomNumber:1|4} km".
            var segments = str.Split('{');
            foreach (var segment in segments)
            {
                if (segment.StartsWith("RandomText"))
                {
                    var replacementKey = "{RandomText:" + segment.GetBetween("RandomText:", "}") + "}";
                    var textOptions = segment.GetBetween("RandomText:", "}");
                    var textValues = textOptions.Split('|');
                    // Replace swaps every identical placeholder for the same choice, so a repeated
                    // placeholder yields one value, not several.
                    str = str.Replace(replacementKey, textValues[random.Next(0, textValues.Length)]);
                }

                if (segment.StartsWith("RandomNumber"))
                {
                    var replacementKey = "{RandomNumber:" + segment.GetBetween("RandomNumber:", "}") + "}";
                    var numberRanges = segment.GetBetween("RandomNumber:", "}");
                    var numberValues = numberRanges.Split('|');
                    // The upper bound is exclusive: "1|4" gives 1, 2 or 3. A non-numeric bound
                    // throws, and a min above the max throws as well.
                    var generatedNumber = random.Next(Convert.ToInt32(numberValues[0]), Convert.ToInt32(numberValues[1]));
                    str = str.Replace(replacementKey, generatedNumber.ToString());
                }
            }

            // Whitespace runs collapse first, and then spaces before periods and commas are
            // removed, so an empty option leaves no double space and no space before them.
            return System.Text.RegularExpressions.Regex.Replace(str, @"\s+", " ").Replace(" .", ".").Replace(" ,", ",");
        }
    }
}
