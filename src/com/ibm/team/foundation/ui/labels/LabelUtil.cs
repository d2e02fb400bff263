/*
 * String helpers for UI labels. They replace control characters with spaces, double underscores so
 * that accelerator markers survive trimming, add left-to-right marks after each file path segment,
 * and cut text down to its first line. The first three return null or empty input unchanged, while
 * TruncateToSingleLine requires a non-null string.
 */
using System;
using System.IO;
using System.Text;

namespace com.ibm.team.foundation.ui.labels
{
    public static class LabelUtil
    {
        public static string RemoveControlCharacters(string s)
        {
            if (!string.IsNullOrEmpty(s))
            {
                // The builder is created only at the first control character, so a string without
                // any control characters is returned as the same instance with no allocation.
                StringBuilder result = null;
                for (int i = 0; i < s.Length; i++)
                {
                    if (char.IsControl(s[i]))
                    {
                        if (result == null)
                        {
                            result = new StringBuilder(s);
                        }
                        // Each replacement is one character for one, so the length is kept: "a\tb"
                        // becomes "a b".
                        result[i] = ' ';
                    }
                }
                if (result != null)
                {
                    return result.ToString();
                }
            }
            return s;
        }

        /*
         * Adds another underscore to the specified label string so that any accelerator characters within
         * the string after being stripped out for trimming will still be rendered properly.
         * Used for overflow Toolbar buttons.
         */ 
        public static string PreserveAcceleratorCharacter(string label)
        {
            if (!string.IsNullOrEmpty(label))
            {
                StringBuilder adjustedLabel = new StringBuilder();
                // Doubling the capacity covers the worst case, where every character is an
                // underscore.
                adjustedLabel.Capacity = label.Length * 2;
                foreach (char c in label)
                {
                    if (c == '_')
                    {
                        // Every underscore is emitted twice, so "_File" becomes "__File".
                        adjustedLabel.Append('_');
                    }
                    adjustedLabel.Append(c);
                }
                return adjustedLabel.ToString();
            }
            return label;
        }

        public static string AddLRMinFilePath(string path)
        {
            // Uses the alternate directory separator, '/'.
            return path == null ? null : AddLRMinFilePath(path, Path.AltDirectorySeparatorChar);
        }

        public static string AddLRMinFilePath(string path, char PathSeparator)
        {
            // The second slot stays '\0', so Split and TrimEnd also act on NUL characters.
            char[] sep = new char[2];
            if (path == null)
                return null;

            sep[0] = PathSeparator;
            string[] split = path.Split(sep);
            string final = null;
            foreach (string s in split)
            {
                final = final + s + '\u200E' + sep[0];
            }
            if (final != null)
            {
                final = final.TrimEnd(sep);
            }

            return final;
        }

        // Truncate to single line
        public static string TruncateToSingleLine(string strComment)
        {
            // A newline or tab at the very start is stripped and the rest is processed again.
            // Otherwise the text is cut before its first newline, so "\r\nabc\r\ndef" gives "abc".
            // The +2 assumes that Environment.NewLine is two characters. A tab that is not at the
            // start, with no newline present, leaves the string unchanged.
            if (strComment.Contains(Environment.NewLine) || strComment.Contains("\t"))
            {
                int intCommentNewLineIndex = strComment.IndexOf(Environment.NewLine);
                int intCommentTabIndex = strComment.IndexOf("\t");

                if (intCommentNewLineIndex == 0)
                    strComment = TruncateToSingleLine(strComment.Substring(intCommentNewLineIndex + 2));
                else if (intCommentTabIndex == 0)
                    strComment = TruncateToSingleLine(strComment.Substring(intCommentTabIndex + 1));
                else if (intCommentNewLineIndex > 0)
                    strComment = strComment.Substring(0, intCommentNewLineIndex);
                return strComment;
            }
            else
            {
                return strComment;
            }
        }
    }
}
