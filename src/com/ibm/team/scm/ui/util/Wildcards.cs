using System;
using System.Text.RegularExpressions;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Checks that a simple wildcard matches or does not match the input.
    /// Only '*' and '?' wildcards are supported. 
    /// </summary>
    public class Wildcard
    {
        private const String REGEX_BEGIN = "^";
        private const String ESCAPED_WILDCARD_MULTIPLE = @"\*";
        private const String ESCAPED_WILDCARD_SINGLE = @"\?";
        private const String REGEX_MULTIPLE = ".*";
        private const String REGEX_SINGLE = ".";
        private const String REGEX_END = "$";

        public static Boolean IsMatch(String input, String pattern)
        {
            return Regex.IsMatch(input, WildcardToRegex(pattern));
        }

        /// <summary>
        /// The pattern is escaped first, so all other regex characters match literally. Only the
        /// escaped * and ? are turned back into ".*" and ".", and the pattern is anchored at both
        /// ends. For example, "a*.cs" becomes "^a.*\.cs$".
        /// </summary>
        private static String WildcardToRegex(String pattern)
        {
            String regex = REGEX_BEGIN + Regex.Escape(pattern).Replace(ESCAPED_WILDCARD_MULTIPLE, REGEX_MULTIPLE)
                .Replace(ESCAPED_WILDCARD_SINGLE, REGEX_SINGLE) + REGEX_END;
            return regex;
        }
    }

    /// <summary>
    /// Checks that a path with simple wildcards matches or does not match the input.
    /// Only '*' and '?' wildcards are supported.
    /// </summary>
    public class PathWildcard
    {
        public static Boolean IsMatch(String path, String pattern)
        {
            // Only the final file name is matched, so patterns cannot test directory parts. For
            // example, "src/Foo.cs" against "*.cs" matches on "Foo.cs".
            String target = com.ibm.team.foundation.core.io.ResilientPath.GetFileName(path);
            return Wildcard.IsMatch(target, pattern);
        }
    }
}
