using com.ibm.team.foundation.service.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.dtos;
using com.ibm.team.RTC.NET.diagnostic;
using Match = System.Text.RegularExpressions.Match;

namespace com.ibm.team.foundation.service.jsondeserializer
{
    /// <summary>
    /// Deserializes an object from JSON text using regular expressions.
    /// </summary>
    public static class RegExDeserializer
    {
        /// <summary>
        /// Deserializes an object of expected type from a JSON string.
        /// </summary>
        /// <param name="expectedType">The expected DTO type</param>
        /// <param name="json">The JSON to be deserialized</param>
        /// <returns>The deserialized DTO object instance</returns>
        /// <exception cref="ArgumentNullException">Thrown if type is null</exception>
        /// <exception cref="DeserializerException">Thrown if serialized text has incompatible type</exception>
        /// <exception cref="CoreException">Thrown if serialized text is invalid</exception>
        public static Object DeserializeToDTO(Type expectedType, String json)
        {
            // Note that executing transmit on a Collection&lt;?&gt; will result in the json response listing it as an Array.
            ReturnValue ret = GetResult(json);

            // The reply's return value must be one of four wrapper kinds; any other kind, or none
            // at all, ends in a DeserializerException.
            object realDto;
            if (ret != null)
            {
                if (ret is ComplexDataArg)
                {
                    realDto = (ret as ComplexDataArg).Value;
                }
                else if (ret is ComplexArrayDataArg)
                {
                    IList<Value> collection = (ret as ComplexArrayDataArg).Values;
                    int length = (collection != null) ? collection.Count : 0;
                    // The array is created with the element type of expectedType, so a non-array
                    // expectedType yields a null element type here and the call throws. An empty
                    // or null Values list gives a zero-length array, not null.
                    Array array = Array.CreateInstance(expectedType.GetElementType(), length);
                    if (collection != null)
                    {
                        ((System.Collections.ICollection)collection).CopyTo(array, 0);
                    }
                    realDto = array;
                }
                else if (ret is PrimitiveDataArg)
                {
                    realDto = (ret as PrimitiveDataArg).Value;
                    // An array of primitives is read as object[]; it comes back as the declared
                    // array type (e.g. string[]).
                    object[] items = realDto as object[];
                    if (items != null && expectedType.IsArray)
                    {
                        Array typed = Array.CreateInstance(expectedType.GetElementType(), items.Length);
                        Array.Copy(items, typed, items.Length);
                        realDto = typed;
                    }
                }
                else if (ret is NullDataArg)
                {
                    realDto = null;
                }
                else
                {
                    throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_result_unknown_type, ret.GetType().Name), json);
                }
            }
            else
            {
                throw newException(ServiceInterfaceProxyResources.Deserializer_error_null_returned, json);
            }

            // A null result skips the type check, so a NullDataArg reply is accepted for any
            // expectedType.
            if (realDto != null)
            {
                Type actualType = realDto.GetType();
                if (!expectedType.IsAssignableFrom(actualType))
                {
                    throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_incompatible_type_returned,
                                                     expectedType.Name, actualType.Name), json);
                }
            }

            return realDto;
        }

        /// <summary>
        /// Despite returning DeserializerException, this always throws; callers write "throw
        /// newException(...)" only so the compiler sees the branch end.
        /// </summary>
        private static DeserializerException newException(String message, String json)
        {
            RTCTrace.Msg(TraceLevel.Verbose, message);
            if (json != null)
            {
                RTCTrace.Msg(TraceLevel.Verbose, json);
            }
            throw new DeserializerException(message, json);
        }

        /// <summary>
        /// Converts the passed JSON text to a ReturnValue instance.
        /// </summary>
        /// <param name="json">The JSON to be deserialized</param>
        /// <returns>The ReturnValue instance</returns>
        /// <exception cref="CoreException">Thrown if serialized JSON text is invalid ,or if json has not the right format</exception>
        public static ReturnValue GetResult(String json)
        {
            try
            {
                json = InsertType(json);
                RTCTrace.Msg(TraceLevel.Verbose, "-----------");
                RTCTrace.Msg(TraceLevel.Verbose, JSONObject.PrettyPrint(json));
                RTCTrace.Msg(TraceLevel.Verbose, "-----------");
                // UTF-8, the encoding the JSON serializer reads.
                using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
                {
                    var serializer = new DataContractJsonSerializer(typeof(Envelope));

                    Envelope env = (Envelope)serializer.ReadObject(ms);

                    // Any missing Envelope, Body or Response level throws NullReferenceException
                    // here, which the catch below rewraps as DeserializerException.
                    return env.Body.Response.ReturnValue;
                }
            }
            catch (Exception e)
            {
                string message = String.Format(ServiceInterfaceProxyResources.Deserializer_error_deserialization_failed, e);
                RTCTrace.Msg(TraceLevel.Warning, message);
                throw new DeserializerException(message, json, e);
            }
        }

        private static string UnescapeApostrophes(string json)
        {
            return json.Replace(@"\'", "'");
        }

        private static string FixURIs(string json)
        {
            return json.Replace(@"\/\/\/", @"\/\/");
        }

        /*
         * String in format "_eQualifiedClassName":"<namespace uri>:<ClassName>"
         * is converted to format "__type":"<ClassName>:<namespace uri>" so that it can be deserialized
         */
        private static string GetEquivalentType(string eQualifiedClassName)
        {
            eQualifiedClassName = FixURIs(eQualifiedClassName);
            // Splitting on ':' and '"' with empty entries removed turns
            // "_eQualifiedClassName":"ns:a:Cls" into [_eQualifiedClassName, ns, a, Cls]; the last
            // part is the class and the middle parts are rejoined as the namespace, giving
            // "__type":"Cls:ns:a".
            string[] splitStr = eQualifiedClassName.Split(new char[] { ':', '\"' }, StringSplitOptions.RemoveEmptyEntries);
            int length = splitStr.Length - 1;
            string[] str = new string[length - 1];
            for (int a = 1; a < length; a++)
            {
                str[a - 1] += splitStr[a];
            }
            return String.Format("\"{0}\":\"{1}:{2}\"", splitStr[0], splitStr[length], String.Join(":", str)).ToString().Replace("_eQualifiedClassName", "__type");
        }

        /// <summary>
        /// True when the next '[' at or after start comes before the next '{', or when no '{'
        /// remains.
        /// </summary>
        private static bool IsSquareBracketFirst(string currentobj, int start)
        {
            int indexOfsquareBracket = currentobj.IndexOf('[', start);
            int indexOfbraces = currentobj.IndexOf('{', start);
            return (indexOfbraces == -1 || (indexOfbraces > indexOfsquareBracket && indexOfsquareBracket != -1)) ? true : false;
        }    
    
        private static string InsertType(string json)
        {
            json = Regex.Replace(json,
                                 @"""(\\.|[^\""\\])*""",
                                 delegate(Match target)
                                 {
                                     string scopedTarget = target.Value.Replace("{", @"\u007B").Replace("}", @"\u007D").Replace("[", @"\u005B").Replace("]", @"\u005D"); // resets reccurance for matches inside.
                                     return Regex.Replace(scopedTarget,
                                                          @"[^\\]\\[^""\\/bfnrtu]",
                                                          delegate(Match escape)
                                                          {
                                                              string val = escape.Value;
                                                              if (val.Contains(@"\'"))
                                                              {
                                                                  return UnescapeApostrophes(val);
                                                              }
                                                              else if (val.Contains(@"\x"))
                                                              {
                                                                  return val.Replace("x", "u00"); // json does not accept hex numbers.
                                                              }
                                                              else
                                                              {
                                                                  return val.Replace(@"\", @"\\");
                                                              }
                                                          });
                                 });

            // String is enclosed by {} pairs, and '{' is followed by an '"' sequence where obj starts. Also, ignoring '}'.
            Regex firstBracketPattern = new Regex(@"\{[^\:]*\:");

            int start = 0;

            while (true)
            {
                // Searching from start + 1 steps past the last matched '{', so each object opening
                // is visited once; the loop ends when no "{...:" remains.
                Match firstBracketMatch = firstBracketPattern.Match(json, start + 1);
                if (firstBracketMatch.Value == string.Empty) break;
                start = firstBracketMatch.Index;
                string key = firstBracketMatch.Value.Trim(new char[] { ',', '{' });   // removing , and {
                int indexOfKey = json.IndexOf(key, firstBracketMatch.Index);
                if (indexOfKey != -1)
                {
                    // Finds a whole JSON object of form {`**`}. Note: if interliving curly braces are found, skip them. 
                    // Also escapes parentheses enclosures inside the object.
                    Regex objPattern = new Regex(@"\{(?>[^{}]+|\{(?<DEPTH>)|\}(?<-DEPTH>))*(?(DEPTH)(?!))\}");
                    // The balancing-group pattern matches the whole object from its opening brace,
                    // counting nested braces through DEPTH so the match ends at the matching '}'.
                    string currentobj = objPattern.Match(json, firstBracketMatch.Index).Value;
                    string derivedEQClassName = string.Empty;
                    // Walks the object's own keys, skipping each nested object or array (plus its
                    // trailing comma) so an _eQualifiedClassName belonging to a child is not taken
                    // for this object.
                    for (int i = 1; i < currentobj.Length; )
                    {
                        // Gets a substring of a single JSON object. Removing a nested JSON object.
                        string JSON_obj = currentobj.Substring(i);
                        int nestedJSONObj_bracesStart = JSON_obj.IndexOfAny(new char[] { '{', '[' });
                        if (nestedJSONObj_bracesStart != -1)
                        {
                            JSON_obj = JSON_obj.Substring(0, nestedJSONObj_bracesStart);
                        }

                        //Finding 'eQulifiedClassName' value
                        Regex eqClsNamePattern = new Regex(@"\""_eQualifiedClassName\""\:\""[^\:]*\:[^""]*\""");
                        if (eqClsNamePattern.IsMatch(JSON_obj))
                        {
                            derivedEQClassName = eqClsNamePattern.Match(JSON_obj).Value.Trim(new char[] { '{', '}' });
                            break;
                        }

                        //Object contains any nested object, removing it.
                        objPattern = new Regex(@"\{(?>[^{}]+|\{(?<DEPTH>)|\}(?<-DEPTH>))*(?(DEPTH)(?!))\},");

                        if (IsSquareBracketFirst(currentobj, i))
                        {
                            objPattern = new Regex(@"\[(?>[^\[\]]+|\[(?<DEPTH>)|\](?<-DEPTH>))*(?(DEPTH)(?!))\],");
                        }

                        if (objPattern.IsMatch(currentobj, i))
                        {
                            Match m = objPattern.Match(currentobj, i);
                            i = m.Index + m.Length;
                        }
                        else
                        {
                            break;
                        }

                    }

                    if (derivedEQClassName != String.Empty)
                    {
                        // The "__type" pair is put before the object's first key because
                        // DataContractJsonSerializer only honours the type hint when it is the
                        // first member.
                        json = json.Insert(indexOfKey, GetEquivalentType(derivedEQClassName) + ",");
                    }
                }
            }

            return json;
        }

    }
}
