using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Splits a pattern into literal segments separated by '*', with '?' kept inside a segment as a
    /// single-character marker.
    /// </summary>
    public class StringMatcher
    {
        // the pattern string with all wildcard removed
        private readonly string _fPattern;

        // the length of the original pattern from which we were created.
        private readonly int _fLength;

        // whether or not we should treat * and ? as wildcards
        private readonly bool _fIgnoreWildCards;

        // whether case will be ignored
        private readonly bool _fIgnoreCase;

        // the pattern string split up by segments. Each segment is the text
        // between two wildcards
        private string[] _fSegments;

        // the string which was used to create us
        private readonly string _fOriginalPattern;

        // represents a single wild card character in a segment
        private const char FSingleWildCard = '\0';

        /* Create an instance of the String matcher.
         * @param aPattern the pattern to use when doing the matching. this
         * pattern can have wildcard characters (* or ?).
         * @param ignoreCase if true, we should ignore the case when doing the
         * matching
         * @param fIgnoreWildCards if true, wildcards are interpreted as normal
         * characters
         */
        public StringMatcher(string aPattern, bool ignoreCase,
            bool ignoreWildCards)
        {
            // With ignoreCase the stored pattern is upper-cased, so text compared against the
            // segments must be upper-cased too.
            _fIgnoreCase = ignoreCase;
            _fIgnoreWildCards = ignoreWildCards;
            // Length of the original pattern; ToUpper may in rare cultures change length, but
            // parsing walks _fPattern using this count.
            _fLength = aPattern.Length;
            _fOriginalPattern = aPattern;

            _fPattern = _fIgnoreCase ? aPattern.ToUpper() : aPattern;

            if (_fIgnoreWildCards)
            {
                ParseNoWildCards();
            }
            else
            {
                ParseWildCards();
            }
        }


        // ParseWildCards 
        // 
        // This procedure differs from ParseNoWildCards because it will parse 
        // through all of the characters in our specified pattern and break 
        // up the pattern by any wildcard characters contained in it.
        // Each individual piece will be pushed on our segment stack in the 
        // same order as they appear in the pattern. 
        private void ParseWildCards()
        {
            // Setup an array with the right number of elements.
            IList<String> patternList = new List<string>();

            int currentIndex = 0;
            StringBuilder textBuffer = new StringBuilder();

            // Example: "a*b?c" yields segments "a" and "b\0c"; "**" or "" yields no segments at
            // all.
            while (currentIndex < _fLength)
            {
                char ch = _fPattern.ElementAt(currentIndex++);
                switch (ch)
                {
                    case '*':
                        {
                            // Consecutive or leading '*' produce no empty segments, so segment
                            // boundaries alone do not show how many stars there were.
                            if (textBuffer.Length > 0)
                            {
                                patternList.Add(textBuffer.ToString());
                                textBuffer.Length = 0;
                            }
                            break;
                        }
                    case '?':
                        // The '\0' marker means a literal NUL in the pattern cannot be told apart
                        // from '?'.
                        textBuffer.Append(FSingleWildCard);
                        break;
                    default:
                        if (ch == '\\')
                        {
                            // A trailing backslash has nothing to escape and is kept as a literal
                            // backslash.
                            if (currentIndex >= _fLength)
                            {
                                textBuffer.Append(ch);
                            }
                            else
                            {
                                char next = _fPattern.ElementAt(currentIndex++);

                                // Only \*, \? and \\ are escapes that drop the backslash; "\x"
                                // keeps both characters, so "a\b" stays "a\b".
                                if (next != '*' &&
                                    next != '?' &&
                                    next != '\\')
                                {
                                    textBuffer.Append(ch);
                                }

                                textBuffer.Append(next);
                            }
                        }
                        else
                        {
                            textBuffer.Append(ch);
                        }
                        break;
                }
            }

            // Add last buffer to the list
            if (textBuffer.Length > 0)
            {
                patternList.Add(textBuffer.ToString());
            }

            // Segments keep pattern order, which matching relies on to find them left to right.
            this._fSegments = new String[patternList.Count];
            patternList.CopyTo(this._fSegments, 0);
        }

        // ParseNoWildCards 
        // 
        // This procedure is a simpler version of ParseWildcards.  In this case
        // we adding the entire pattern passed in, because because we were told to
        // ignore wildcards and use the complete pattern.  Uppercase if we have to
        // handle the request to ignore case.
        private void ParseNoWildCards()
        {
            // The whole pattern is one segment, so '*', '?' and '\' are matched literally.
            this._fSegments = new String[1];
            this._fSegments[0] = this._fPattern;
        }

        public string GetPattern()
        {
            // Returns the pattern as given, not the upper-cased copy.
            return this._fOriginalPattern;
        }
    }
}
