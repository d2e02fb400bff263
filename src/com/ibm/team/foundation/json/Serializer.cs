/*
 * Converts a JSONObject or JSONArray, with everything nested inside it, into JSON text on a
 * caller-supplied TextWriter. WriteObject and WriteArray walk their entries and pass each value to
 * the private Write, which picks a scalar writer by runtime type or recurses into WriteObject or
 * WriteArray for nested containers. Each writer returns the serializer, so calls chain, as in
 * WriteObject(obj).Flush(). Layout comes only from the virtual hook calls placed between tokens,
 * so a subclass changes whitespace without touching token order.
 */
using System;
using System.IO;

using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json
{
    /// <summary>
    /// Writes compact JSON. The virtual Space, NewLine and Indent hooks do nothing here;
    /// SerializerVerbose overrides them to add layout.
    /// </summary>
    public class Serializer
    {
        /// <summary>
        /// The writer belongs to the caller. Flush and Close pass straight through to it, and none
        /// of the Write methods closes it.
        /// </summary>
        private readonly TextWriter writer;

        public Serializer(TextWriter writer)
        {
            this.writer = writer;
        }

        public void Flush()
        {
            writer.Flush();
        }

        public void Close()
        {
            writer.Close();
        }

        /// <summary>
        /// The text goes out unescaped, so callers pass only text that is already valid JSON, such
        /// as punctuation or literals.
        /// </summary>
        public Serializer WriteRawString(string s)
        {
            writer.Write(s);
            return this;
        }

        public Serializer WriteNull()
        {
            WriteRawString("null");
            return this;
        }

        /// <summary>
        /// The "R" format gives a string that parses back to the same float; for example 0.1f is
        /// written as 0.1. NaN and both infinities become null, as in WriteDouble.
        /// </summary>
        public Serializer WriteFloat(float f)
        {
            if (float.IsNaN(f))
            {
                return WriteNull();
            }
            if (f == float.NegativeInfinity)
            {
                return WriteNull();
            }
            if (f == float.PositiveInfinity)
            {
                return WriteNull();
            }
            // Written in the invariant culture, so 1.5 stays "1.5" under a comma-decimal culture.
            return WriteRawString(f.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// NaN and both infinities have no JSON form, so they are written as null.
        /// </summary>
        public Serializer WriteDouble(double d)
        {
            if (double.IsNaN(d))
            {
                return WriteNull();
            }
            if (d == double.NegativeInfinity)
            {
                return WriteNull();
            }
            if (d == double.PositiveInfinity)
            {
                return WriteNull();
            }
            return WriteRawString(d.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Ints reach this method as well, so 42 is written as 42 with no decimal point. The
        /// tokenizer reads a number without '.' as a long, so an int value written here comes back
        /// as a long.
        /// </summary>
        public Serializer WriteLong(long lg)
        {
            return WriteRawString(Convert.ToString(lg));
        }

        public Serializer WriteBoolean(bool b)
        {
            WriteRawString(b ? "true" : "false");
            return this;
        }

        public Serializer WriteString(string str)
        {
            // A null string is written as the bare literal null, with no quotes.
            if (str == null)
            {
                return WriteNull();
            }
            writer.Write('"');
            foreach (char c in str.ToCharArray())
            {
                int j = c;
                // Cases are character codes: 34 is the double quote, 92 the backslash, and 8, 9,
                // 10, 12 and 13 are backspace, tab, line feed, form feed and carriage return.
                switch (j)
                {
                    case 34:
                        writer.Write("\\\"");
                        break;

                    case 92:
                        writer.Write("\\\\");
                        break;

                    case 8:
                        writer.Write("\\b");
                        break;

                    case 9:
                        writer.Write("\\t");
                        break;

                    case 10:
                        writer.Write("\\n");
                        break;

                    case 12:
                        writer.Write("\\f");
                        break;

                    case 13:
                        writer.Write("\\r");
                        break;

                    // '/' is escaped as \/; the tokenizer reads it back as '/'.
                    case 47:
                        writer.Write("\\/");
                        break;

                    default:
                        if ((c >= ' ') && (c <= '~'))
                        {
                            writer.Write(c);
                        }
                        else
                        {
                            writer.Write("\\u");
                            writer.Write(string.Format("{0:X4}", (int)c));
                        }
                        break;
                }
            }
            writer.Write('"');
            return this;
        }

        private Serializer Write(object obj)
        {
            // The checks test the exact boxed type, so a short or a decimal matches none of them
            // and falls through to the throw.
            if (obj == null)
            {
                return WriteNull();
            }
            if (obj is int)
            {
                // An int is widened to long and written as an integer.
                return WriteLong((int)obj);
            }
            if (obj is long)
            {
                return WriteLong((long)obj);
            }
            if (obj is float)
            {
                return WriteFloat((float)obj);
            }
            if (obj is double)
            {
                return WriteDouble((double)obj);
            }
            if (obj is string)
            {
                return WriteString((string)obj);
            }
            if (obj is bool)
            {
                return WriteBoolean((bool)obj);
            }
            if (obj is JSONObject)
            {
                return WriteObject((JSONObject)obj);
            }
            if (obj is JSONArray)
            {
                return WriteArray((JSONArray)obj);
            }

            // Types that IsValidObject accepts but that are not listed here, such as decimal or
            // DateTime, fail only here, part-way through the output.
            throw new IOException(string.Format(JSONResources.Serializer_error_unsupported_type, obj.GetType()));
        }

        /// <summary>
        /// In compact form, a two-entry object with a = 1 and b = [true] is written as
        /// {"a":1,"b":[true]}.
        /// </summary>
        public Serializer WriteObject(JSONObject jsonObject)
        {
            if (jsonObject == null)
            {
                return WriteNull();
            }
            WriteRawString("{");
            IndentPush();
            bool sfirst = true;
            foreach (object key in jsonObject.Keys)
            {
                // The comma is written before every key except the first, so no trailing comma is
                // produced.
                if (!sfirst)
                {
                    WriteRawString(",");
                }
                // Keys put in through the indexer may be of any type; only string keys can be
                // written.
                if (!(key is string))
                {
                    throw new IOException(string.Format(JSONResources.Serializer_error_key_invalid, key.GetType()));
                }
                object elementObject = jsonObject[key];
                if (!JSONObject.IsValidObject(elementObject))
                {
                    throw new IOException(string.Format(JSONResources.Serializer_error_value_invalid, elementObject.GetType()));
                }
                // The hooks run before each key, so in verbose output each entry starts on its own
                // indented line.
                NewLine();
                Indent();
                WriteString((String)key);
                WriteRawString(":");
                Space();
                // A nested object or array recurses here, so the nesting depth is bounded only by
                // the call stack.
                Write(elementObject);
                sfirst = false;
            }
            // The indent is popped before the closing brace so that the brace lines up with its
            // opening line.
            IndentPop();
            NewLine();
            Indent();
            WriteRawString("}");
            return this;
        }

        public Serializer WriteArray(JSONArray jsonArray)
        {
            if (jsonArray == null)
            {
                return WriteNull();
            }
            WriteRawString("[");
            IndentPush();
            bool first = true;
            // An empty array skips the loop and is written compactly as []. The closing NewLine
            // and Indent hooks still run, and the same holds for an empty object.
            foreach (object elementObject in jsonArray)
            {
                if (!JSONObject.IsValidObject(elementObject))
                {
                    throw new IOException(string.Format(JSONResources.Serializer_error_array_element_invalid, elementObject.GetType()));
                }
                if (!first)
                {
                    WriteRawString(",");
                }
                NewLine();
                Indent();
                // For example, an array holding 1 and "a/b" is written compactly as [1,"a\/b"].
                Write(elementObject);
                first = false;
            }
            IndentPop();
            NewLine();
            Indent();
            WriteRawString("]");
            return this;
        }

        /// <summary>
        /// Hook call order: Space runs only after a colon, and NewLine then Indent run before each
        /// entry and before the closing bracket. IndentPush runs after an opening bracket and
        /// IndentPop runs before the closing one, so an override that tracks depth sees one push
        /// for each pop on a successful write.
        /// </summary>
        public virtual void Space()
        {

        }

        public virtual void NewLine()
        {

        }

        public virtual void Indent()
        {

        }

        public virtual void IndentPush()
        {

        }

        public virtual void IndentPop()
        {

        }
    }
}
