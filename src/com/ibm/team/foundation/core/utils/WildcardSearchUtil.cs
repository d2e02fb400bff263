/*
 * Matches text against a wildcard pattern by escaping the pattern as a regex, then turning * into
 * .* and ? into a single-character dot.
 */
using System.Text.RegularExpressions;

namespace com.ibm.team.foundation.core.utils
{
    public class WildcardSearchUtil
    {
        public static bool IsMatch(string input, string pattern)
        {
            return Regex.IsMatch(input, PreProcess(pattern));
        }

        public static bool IsMatch(string input, string pattern, RegexOptions options)
        {
            return Regex.IsMatch(input, PreProcess(pattern), options);
        }

        private static string PreProcess(string pattern)
        {
            // No anchors are added, so a match may fall anywhere in the input: "a?c" matches
            // "xxabcxx".
            return Regex.Escape(pattern).Replace(@"\*", @".*").Replace(@"\?", @".");
        }
    }
}
