/*
 * Holds an ordered list of JSON values in an ArrayList and exposes list operations, serialization
 * and parsing. Add, Insert, Set and both AddAll overloads pass values through
 * JSONObject.IsValidObject before storing them, while the indexer setter, Remove and Clear go
 * straight to the list. Serialize picks a SerializerVerbose or a plain Serializer and has it write
 * the whole array, and ToString does the same into a StringWriter. Parse runs a Parser over a
 * reader and insists the top-level value is an array.
 */
using System;
using System.Collections;
using System.IO;
using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json
{

    public class JSONArray: IJSONSerializable, IEnumerable
    {
        private readonly System.Collections.ArrayList elements;

        public JSONArray()
        {
            this.elements = new System.Collections.ArrayList();
        }

        public JSONArray(int initialCapacity)
        {
            this.elements = new System.Collections.ArrayList(initialCapacity);
        }

        public int IndexOf(object value)
        {
            return this.elements.IndexOf(value);
        }

        public void Insert(int index,  object element)
        {
            CheckElement(element);
            this.elements.Insert(index, element);
        }

        public void Remove(object value)
        {
            this.elements.Remove(value);
        }

        public void RemoveAt(int index)
        {
            this.elements.RemoveAt(index);
        }

        public object this[int index]
        {
            get
            {
                return elements[index];
            }
            set
            {
                elements[index] = value;
            }
        }

        /// <summary>
        /// Returns the index the element was stored at, which is the previous Count, e.g. 0 for the
        /// first Add on an empty array.
        /// </summary>
        public int Add(object element)
        {
            CheckElement(element);
            return this.elements.Add(element);
        }

        public bool Contains(object value)
        {
            return this.elements.Contains(value);
        }

        public void Clear()
        {
            this.elements.Clear();
        }

        public void  AddAll(  ICollection collection)
        {
            // Every element is checked before any is added, so a rejected element leaves the array
            // unchanged.
            CheckElements(collection);
            this.elements.AddRange(collection);
        }

        public void  AddAll(int index, ICollection collection)
        {
            CheckElements(collection);
            this.elements.InsertRange(index, collection);
        }

        public void  Set(int index,  object element)
        {
            CheckElement(element);
            elements[index] = element;
        }

        private static void CheckElement(object element)
        {
            if (!JSONObject.IsValidObject(element))
            {
                throw new ArgumentException("Invalid type of element");
            }
        }

        private static void CheckElements(ICollection collection)
        {
            foreach (object obj in collection)
            {
                CheckElement(obj);
            }
        }

        public object  Get(int i)
        {
            return this.elements[i];
        }

        public virtual void Serialize(  TextWriter writer)
        {
            this.Serialize(writer, false);
        }

        /// <summary>
        /// The verbose serializer adds the spacing, line breaks and indentation defined in
        /// SerializerVerbose, and Flush is called once the whole array has been written.
        /// </summary>
        public virtual void Serialize(  TextWriter writer, bool verbose)
        {
            (verbose ? new SerializerVerbose(writer) : new Serializer(writer)).WriteArray(this).Flush();
        }

        public static JSONArray Parse(  TextReader reader)
        {
            // Only the first complete value in the reader is parsed. A top-level object, string,
            // number or boolean is rejected with an IOException that names its type.
            object parsed = new Parser(reader).Parse();
            if (!(parsed is JSONArray))
            {
                throw new IOException(string.Format(JSONResources.JSONArray_error_parse_wrong_result, parsed.GetType()));
            }
            return (JSONArray)parsed;
        }

        public  override string ToString()
        {
            // Defaults to the indented form.
            return this.ToString(true);
        }

        public IEnumerator GetEnumerator()
        {
            return this.elements.GetEnumerator();
        }

        public string ToString(bool verbose)
        {
            StringWriter writer = new StringWriter(System.Globalization.NumberFormatInfo.InvariantInfo);
            try
            {
                this.Serialize(writer, verbose);
            }
            catch (IOException exception)
            {
                // Unlike JSONObject.ToString, a serialization IOException is not rethrown here. It
                // is turned into a message string, which is returned in place of JSON.
                return string.Format(JSONResources.JSONArray_error_while_serializing, exception.Message);
            }
            return writer.ToString();
        }

        public int Count
        {
            get
            {
                return this.elements.Count;
            }
        }
    }

}
