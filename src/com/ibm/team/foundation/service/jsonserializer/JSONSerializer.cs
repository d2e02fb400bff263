/*
 * Turns parameter wrappers and data-contract objects into JSON text in two steps: reflection first
 * builds a tree of JSONObject and JSONArray nodes, then ToString(false) renders that tree.
 * Wrappers are walked through JSONify, which reads their public writable instance fields. Data
 * contracts are walked through JSONifyDC, which reads only members marked DataMember. Fields or
 * members that hold null are left out of objects, but null array elements are kept. Values that
 * match no branch are handed to JSONObject unchanged.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.json;

namespace com.ibm.team.foundation.service.jsonserializer
{
    public class JSONSerializer
    {
        /// <summary>
        /// Serializes to JSON format an IParameterWrapper object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJSONString(IParameterWrapper obj)
        {
            // A wrapper instance always takes the IParameterWrapper branch, so the cast holds; a
            // null argument comes back as null and ToString then throws NullReferenceException.
            return ((JSONObject)JSONify(obj)).ToString(false);
        }

        /// <summary>
        /// Serializes a datacontact object to JSON format.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string DataContractToJSONString(object obj)
        {
            // Only attributes declared on the runtime type itself count, so an array of data
            // contracts is rejected here.
            if (IsDataContract(obj.GetType()))
            {
                return ((JSONObject)JSONifyDC(obj)).ToString(false);
            }
            else
            {
                throw new ArgumentException("element must be a DataContract");                
            }
        }

        /// <summary>
        /// Transforms an object in the model into a JSONObject or
        /// JSONArray.
        /// </summary>
        /// <param name="obj">model part</param>
        /// <returns>abstract serialization of part</returns>
        private static object JSONify(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            Type objType = obj.GetType();
            // Arrays are tested first, and each element is converted on its own; a null element is
            // added as a null entry, so {"a", null} still gives two entries.
            if (objType.IsArray)
            {
                Array objArr = (Array)obj;
                JSONArray jsonArr = new JSONArray(objArr.Length);
                foreach (object item in objArr)
                {
                    jsonArr.Add(JSONify(item));
                }
                return jsonArr;
            }
            else if (typeof(IParameterWrapper).IsAssignableFrom(objType))
            {
                JSONObject result = new JSONObject();
                FieldInfo[] fields = objType.GetFields();
                foreach (FieldInfo field in fields)
                {
                    // Literal constants are static too, so this skips both const and readonly
                    // fields.
                    if (!field.IsInitOnly && !field.IsStatic)
                    {
                        object val = field.GetValue(obj);
                        if (val != null)
                        {
                            // The recursion means a wrapper field holding a data contract goes
                            // through the data-contract branch below.
                            result.Put(field.Name, JSONify(val));
                        }
                    }
                }
                return result;
            }
            else if (IsDataContract(objType))
            {
                JSONObject dc = new JSONObject();
                // GetMembers returns only public members, so a non-public field marked DataMember
                // is never written.
                MemberInfo[] members = objType.GetMembers();
                foreach (var member in members)
                {
                    string memberName = GetDataMemberName(member);
                    if (memberName != null)
                    {
                        object memberVal = GetValue(member, obj);
                        if (memberVal != null)
                        {
                            // Nested values go to JSONifyDC rather than JSONify, so a parameter
                            // wrapper inside a data contract is not expanded field by field.
                            dc.Put(memberName, JSONifyDC(memberVal));
                        }
                    }
                }
                return dc;
            }
            // a primitive
            return obj;
        }

        /// <summary>
        /// Transforms a DataContract object into a JSONObject or JSONArray.
        /// </summary>
        /// <param name="obj">DataContract object</param>
        /// <returns>abstract serialization of object</returns>
        private static object JSONifyDC(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            Type objType = obj.GetType();
            if (objType.IsArray)
            {
                Array objArr = (Array)obj;
                JSONArray jsonArr = new JSONArray(objArr.Length);
                foreach (object item in objArr)
                {
                    jsonArr.Add(JSONifyDC(item));
                }
                return jsonArr;
            }
            else if (IsDataContract(objType))
            {
                JSONObject dc = new JSONObject();
                MemberInfo[] members = objType.GetMembers();
                foreach (MemberInfo member in members)
                {
                    string memberName = GetDataMemberName(member);
                    if (memberName != null)
                    {
                        object memberVal = GetValue(member, obj);
                        if (memberVal != null)
                        {
                            dc.Put(memberName, JSONifyDC(memberVal));
                        }
                    }
                }
                return dc;
            }
            // Strings, numbers and any other type, nested wrappers included, are returned as they
            // are.
            return obj;
        }

        private static bool IsDataContract(Type type)
        {
            return type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0;
        }

        private static object GetValue(MemberInfo info, object obj)
        {
            if (info is PropertyInfo)
            {
                return ((PropertyInfo)info).GetValue(obj, null);
            }
            else if (info is FieldInfo)
            {
                return ((FieldInfo)info).GetValue(obj);
            }
            throw new SerializerException("Only fields and properties supported");
        }

        private static string GetDataMemberName(MemberInfo info)
        {
            // With inherit false, only a DataMember attribute declared on this member itself is
            // found.
            object[] attributes = info.GetCustomAttributes(typeof(DataMemberAttribute), false);
            if (attributes.Length > 0)
            {
                // A DataMember without an explicit Name goes by the member's own name.
                return ((DataMemberAttribute)attributes[0]).Name ?? info.Name;
            }
            return null;
        }
    }
}
