/*
 * Holds JSON members as key/value pairs in an OrderedDictionary, so entries keep insertion order
 * when enumerated or serialized. Put, Insert and Add reject a null key or a value failing
 * IsValidObject, while the indexer writes straight to the dictionary. IsValidObject is also the
 * check JSONArray applies to its elements. Parsing goes through Parser and serialization through
 * Serializer or SerializerVerbose, and ToString, ToStream and PrettyPrint wrap those two paths.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using com.ibm.team.foundation.json.resources;

namespace com.ibm.team.foundation.json
{
    public class JSONObject : IJSONSerializable, IEnumerable
    {
        private readonly IOrderedDictionary elements;

        public JSONObject()
        {
            elements = new OrderedDictionary();
        }

        /// <summary>
        /// Null is accepted, since JSON allows null values; a non-null value is judged by its
        /// runtime type.
        /// </summary>
        public static bool IsValidObject(object value)
        {
            if (value == null)
            {
                return true;
            }
            return IsValidType(value.GetType());
        }

        /// <summary>
        /// The final IsAssignableFrom check is true for every type, since all types derive from
        /// object, so any non-null type passes and only a null argument throws.
        /// </summary>
        public static bool IsValidType(Type clazz)
        {
            if (clazz == null)
            {
                throw new ArgumentException();
            }
            if (typeof(int) == clazz)
            {
                return true;
            }
            if (typeof(float) == clazz)
            {
                return true;
            }
            if (typeof(double) == clazz)
            {
                return true;
            }
            if (typeof(bool) == clazz)
            {
                return true;
            }
            if (typeof(string) == clazz)
            {
                return true;
            }
            if (typeof(JSONObject) == clazz)
            {
                return true;
            }
            if (typeof(JSONArray) == clazz)
            {
                return true;
            }
            if (typeof(object).IsAssignableFrom(clazz))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Follows the same contract as JSONArray.Parse, but requires a top-level object.
        /// </summary>
        public static JSONObject Parse(TextReader reader)
        {
            object parsed = new Parser(reader).Parse();
            if (!(parsed is JSONObject))
            {
                throw new IOException(string.Format(JSONResources.JSONObject_error_parse_wrong_result, parsed.GetType()));
            }
            return (JSONObject)parsed;
        }

        /// <summary>
        /// Returns whatever top-level value the input holds: a JSONObject, a JSONArray, a string, a
        /// boxed long or double, a bool, or null.
        /// </summary>
        public static object ParseAny(TextReader reader)
        {
            return new Parser(reader).Parse();
        }

        public static String PrettyPrint(String json)
        {
            // Only a top-level object is reformatted with indentation. For an array or a scalar
            // the input string is returned unchanged, e.g. "[1,2]" comes back exactly as written.
            // Malformed input raises the parser's IOException.
            Object value = ParseAny(new StringReader(json));
            if (value is JSONObject) {
                StringWriter writer = new StringWriter();
                ((JSONObject)value).Serialize (writer, true);
                return writer.ToString ();
            } else { 
                return json;
            }
        }
 
        public virtual void Serialize(TextWriter writer)
        {
            Serialize(writer, false);
        }

        public virtual void Serialize(TextWriter writer, bool verbose)
        {
            (verbose ? new SerializerVerbose(writer) : new Serializer(writer)).WriteObject(this).Flush();
        }

         public override string ToString()
        {
            // Defaults to the indented form, the same as JSONArray.ToString.
            return ToString(true);
        }

        public bool Contains(object key)
        {
            return this.elements.Contains(key);
        }

        public void Clear()
        {
            elements.Clear();
        }

        public void Remove(object key)
        {
            elements.Remove(key);
        }

        public object this[object key]
        {
            get
            {
                return elements[key];
            }
            set
            {
                elements[key] = value;
            }
        }

        public ICollection Keys
        {
            get
            {
                return elements.Keys;
            }
        }

        public ICollection Values
        {
            get
            {
                return elements.Values;
            }
        }

        public string ToString(bool verbose)
        {
            StringWriter writer = new StringWriter(System.Globalization.NumberFormatInfo.InvariantInfo);
            try
            {
                Serialize(writer, verbose);
            }
            catch (IOException e)
            {
                // The IOException is rethrown with the resource message wrapped around the
                // original text, so callers must still handle it.
                throw new IOException(string.Format(JSONResources.JSONObject_error_while_serializing, e.Message));
            }
            return writer.ToString();
        }

        /// <summary>
        /// Serializes into a newly created file in the temporary folder, named with the current
        /// tick count, and returns that FileStream rewound to position 0. The caller owns the
        /// returned stream, and closing it leaves the file in place.
        /// </summary>
        public Stream ToStream(bool verbose)
        {
            TextWriter writer = null;
            FileStream f = new FileStream (System.IO.Path.GetTempPath () + "\\json.data" + DateTime.Now.Ticks.ToString() , FileMode.Create);
            writer = new StreamWriter (f);
            try
            {
                Serialize(writer, verbose);
            }
            catch (IOException e)
            {
                throw new IOException(string.Format(JSONResources.JSONObject_error_while_serializing, e.Message));
            }
            f.Seek (0, SeekOrigin.Begin);
            return f;
        }

        public void Insert(int index, string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentException("Key must not be null");
            }
            if (!IsValidObject(value))
            {
                throw new ArgumentException("Invalid type of value.");
            }
            // OrderedDictionary.Insert places the pair at the given position and throws if the key
            // is already present.
            this.elements.Insert(index, key, value);
        }

        public object Put(string key, object value)
        {
            if (key == null)
            {
                throw new ArgumentException("Key must not be null");
            }
            if (!IsValidObject(value))
            {
                throw new ArgumentException("Invalid type of value.");
            }
            // Assigning through the dictionary indexer replaces the value of an existing key in
            // its original position, so repeated keys keep the last value. The assigned value is
            // returned.
            return elements[key] = value;
        }

        public object Get(string key)
        {
            // A missing key yields null, the same as a stored JSON null, so use Contains to tell
            // the two apart.
            if (this.elements.Contains(key))
            {
                return elements[key];
            }
            return null;
        }

        public int Count
        {
            get
            {
                return this.elements.Count;
            }
        }

        /// <summary>
        /// For collection initializers: { { key, value }, ... } puts each pair.
        /// </summary>
        public void Add(string key, object value)
        {
            Put(key, value);
        }

        /// <summary>
        /// Enumerates the entries (DictionaryEntry) in key order.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return elements.GetEnumerator();
        }
    }
}
