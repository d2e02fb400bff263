/*
 * Reads characters from a TextReader one at a time and groups them into Tokens for Parser.
 * lastChar holds the next unconsumed character, or -1 at end of input. Each Next call skips
 * whitespace, dispatches on that character and leaves lastChar on the first character after the
 * token. ReadString, ReadNumber and ReadIdentifier handle the multi-character tokens. ReadChar is
 * the only place that advances the reader and the offset reported in error messages.
 */
using System;
using System.IO;
using System.Text;
using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json
{
    public class Tokenizer
    {
        private readonly TextReader reader;
        /// <summary>
        /// Offset of the character in lastChar, counting from 0. It starts at -1 so the first read
        /// makes it 0, and it does not move at end of input.
        /// </summary>
        private int offsetNo;
        /// <summary>
        /// Held as an int rather than a char so that -1 can mark end of input.
        /// </summary>
        private int lastChar;

        public Tokenizer(TextReader reader)
        {
            this.reader = reader;
            offsetNo = -1;
            lastChar = 10;
            //Read first character
            ReadChar();
        }

        /// <summary>
        /// Parser calls this once per consumed token and relies on it returning TokenEOF at end of
        /// input rather than throwing.
        /// </summary>
        public Token Next()
        {
            //Skip whitespace
            while (char.IsWhiteSpace((char)lastChar))
            {
                // Casting -1 gives U+FFFF, which is not whitespace, so this loop ends at end of
                // input.
                ReadChar();
            }
            switch (lastChar)
            {
                case '{':
                    ReadChar();
                    return Token.TokenBraceL;

                case '}':
                    ReadChar();
                    return Token.TokenBraceR;

                case '[':
                    ReadChar();
                    return Token.TokenBrackL;

                case ']':
                    ReadChar();
                    return Token.TokenBrackR;

                case ':':
                    ReadChar();
                    return Token.TokenColon;

                case ',':
                    ReadChar();
                    return Token.TokenComma;

                // Both double and single quotes open a string, and only the same quote closes it,
                // so "it's" needs no escape.
                case '"':
                case '\'':
                    return new Token(ReadString());

                // The reader keeps returning -1 after the end, so repeated Next calls keep
                // producing TokenEOF.
                case -1:
                    ReadChar();
                    return Token.TokenEOF;

                // A number may begin with '.', '-' or a digit, but not '+'; ReadNumber reads the
                // rest.
                case '.':
                case '-':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                    return new Token(ReadNumber());

                // Only the first letters of null, true and false start an identifier. The whole
                // run of letters must then match exactly, so "nul" or "trueish" fails.
                case 'f':
                case 'n':
                case 't':
                    string txt = ReadIdentifier();
                    if ("null".Equals(txt))
                    {
                        return Token.TokenNull;
                    }
                    if ("true".Equals(txt))
                    {
                        return Token.TokenTrue;
                    }
                    if ("false".Equals(txt))
                    {
                        return Token.TokenFalse;
                    }
                    throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_identifier, txt, CurrentOffset()));

                default:
                    // lastChar is an int here, so the message shows the character code.
                    throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_character, lastChar, CurrentOffset()));
            }
        }

        /// <summary>
        /// Called with lastChar on the opening quote. Returns the decoded text and leaves lastChar
        /// on the character after the closing quote.
        /// </summary>
        private string ReadString()
        {
            StringBuilder buffer = new StringBuilder();
            int quoteChar = lastChar;
            ReadChar();
            // The loop stops at the matching quote or at end of input; end of input is reported
            // after the loop.
            while (-1 != lastChar && quoteChar != lastChar)
            {
                if (lastChar != 92)
                {
                    buffer.Append((char)lastChar);
                    ReadChar();
                    continue;
                }
                // A backslash was seen, so this steps to the escape letter; each case below
                // consumes what it reads.
                ReadChar();
                StringBuilder hexBuf;
                switch (lastChar)
                {
                    case 98:
                        ReadChar();
                        buffer.Append('\b');
                        break;

                    case 102:
                        ReadChar();
                        buffer.Append('\f');
                        break;

                    case 110:
                        ReadChar();
                        buffer.Append('\n');
                        break;

                    case 114:
                        ReadChar();
                        buffer.Append('\r');
                        break;

                    case 116:
                        ReadChar();
                        buffer.Append('\t');
                        break;

                    case 39:
                        ReadChar();
                        buffer.Append('\'');
                        break;

                    case 34:
                        ReadChar();
                        buffer.Append('"');
                        break;

                    case 92:
                        ReadChar();
                        buffer.Append('\\');
                        break;

                    case 48:
                        ReadChar();
                        buffer.Append('\0');
                        break;

                    case 118:
                        ReadChar();
                        buffer.Append('\x000b');
                        break;

                    case 47:
                        ReadChar();
                        buffer.Append('/');
                        break;

                    case 117:
                    case 120:
                        hexBuf = new StringBuilder();
                        {
                            int hexCount = 2;
                            if (lastChar == 117)
                            {
                                hexCount = 4;
                            }
                            for (int i = 0; i < hexCount; i++)
                            {
                                ReadChar();
                                hexBuf.Append((char)lastChar);
                                if (!IsHexDigit(lastChar))
                                {
                                    throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_hex_digit, hexBuf, CurrentOffset()));
                                }
                            }
                            ReadChar();
                            int unic;
                            try
                            {
                                unic = Convert.ToInt32(hexBuf.ToString(), 16);
                                buffer.Append((char)unic);
                            }
                            catch (FormatException)
                            {
                                throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_hex_digit, hexBuf, CurrentOffset()));
                            }
                            break;
                        }
                    default:

                        // Any other escape must start with a digit 1 to 7, since \0 is handled
                        // above. Up to two more octal digits are gathered and read in base 8, e.g.
                        // \12 followed by a quote gives char 10.
                        if (!IsOctalDigit(lastChar))
                        {
                            throw new IOException(string.Format(JSONResources.Tokenizer_error_unsupported_escape_sequence, (char)lastChar, lastChar, buffer, CurrentOffset()));
                        }
                        hexBuf = new StringBuilder();
                        hexBuf.Append((char)lastChar);
                        for (int i = 0; i < 2; i++)
                        {
                            ReadChar();
                            if (!IsOctalDigit(lastChar))
                            {
                                break;
                            }
                            hexBuf.Append((char)lastChar);
                        }
                        try
                        {
                            int octalChar = Convert.ToInt32(hexBuf.ToString(), 8);
                            buffer.Append((char)octalChar);
                        }
                        catch (FormatException)
                        {
                            throw new IOException(string.Format(JSONResources.Tokenizer_error_unexpected_hex_digit, hexBuf, CurrentOffset()));
                        }
                        break;
                }
            }
            // Reaching end of input before the closing quote is an unterminated-string error that
            // includes the text read so far.
            if (-1 == lastChar)
            {
                throw new IOException(string.Format(JSONResources.Tokenizer_error_unterminated_string, buffer, CurrentOffset()));
            }
            ReadChar();
            string str = buffer.ToString();
            buffer = null;
            return str;
        }

        /// <summary>
        /// Returns a boxed double when the text has a '.', and a boxed long otherwise.
        /// </summary>
        private object ReadNumber()
        {
            StringBuilder b = new StringBuilder();
            // The run is taken greedily over the digits, the hex digits and + - . X x. The parse
            // below rejects malformed runs such as "1-2" with an invalid-number error.
            while (IsDigitChar(lastChar) || IsHexDigit(lastChar))
            {
                b.Append((char)lastChar);
                ReadChar();
            }
            string txt = b.ToString();
            try
            {
                // Any '.' means a double, so "1.0" gives a double while "1e5" without a '.' goes
                // to the integer paths and fails. JSON's decimal mark is '.' in every culture.
                if (txt.IndexOf('.') != -1)
                {
                    try
                    {
                        return double.Parse(txt, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        return double.Parse(txt, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                // For integers, a leading '-' is set aside. Then 0x or 0X selects base 16 and a
                // leading 0 followed by more digits selects base 8, e.g. "0x1F" gives 31 and "017"
                // gives 15, while "17" and a lone "0" are decimal.
                string sign = string.Empty;
                if (txt.StartsWith("-"))
                {
                    sign = "-";
                    txt = txt.Substring(1);
                }
                if (txt.ToUpper().StartsWith("0X"))
                {
                    return Convert.ToInt64(sign + txt.Substring(2), 16);
                }
                if (txt.StartsWith("0") && txt.Length > 1)
                {
                    return Convert.ToInt64(sign + txt.Substring(1), 8);
                }
                return Convert.ToInt64(sign + txt, 10);
            }
            catch (FormatException e)
            {
                // A FormatException from any of the parses becomes an invalid-number IOException
                // carrying the text and offset.
                throw new IOException(string.Format(JSONResources.Tokenizer_error_invalid_number, txt, CurrentOffset()), e);
            }
        }

        private static bool IsHexDigit(int c)
        {
            switch (c)
            {
                case 48:
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case 'A':
                case 'B':
                case 'C':
                case 'D':
                case 'E':
                case 'F':
                case 'a':
                case 'b':
                case 'c':
                case 'd':
                case 'e':
                case 'f':
                    return true;
            }
            return false;
        }

        private static bool IsOctalDigit(int c)
        {
            switch (c)
            {
                case 48:
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The characters other than hex digits that may continue a number run, including signs,
        /// exponent letters and the hex marker.
        /// </summary>
        private static bool IsDigitChar(int c)
        {
            switch (c)
            {
                case '+':
                case '-':
                case '.':
                case '0':
                case '1':
                case '2':
                case '3':
                case '4':
                case '5':
                case '6':
                case '7':
                case '8':
                case '9':
                case 'E':
                case 'X':
                case 'e':
                case 'x':
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gathers letters only, so it stops at the first digit, punctuation mark or whitespace.
        /// </summary>
        private string ReadIdentifier()
        {
            StringBuilder buffer = new StringBuilder();
            while (-1 != lastChar && char.IsLetter((char)lastChar))
            {
                buffer.Append((char)lastChar);
                ReadChar();
            }
            return buffer.ToString();
        }

        /// <summary>
        /// The only place input is consumed. offsetNo counts the characters actually read and stays
        /// put once Read returns -1.
        /// </summary>
        private void ReadChar()
        {
            lastChar = reader.Read();
            if (-1 == lastChar)
            {
                return;
            }
            offsetNo++;
        }

        /// <summary>
        /// Formats offsetNo, the position of the character in lastChar, for use in error messages.
        /// </summary>
        public string CurrentOffset()
        {
            return string.Format(JSONResources.Tokenizer_on_offset, offsetNo);
        }

    }
}
