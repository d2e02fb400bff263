using com.ibm.team.foundation.service.resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.data;
using com.ibm.team.repository;
using com.ibm.team.foundation.core.exception;
using System.Web;
using com.ibm.team.foundation.json;
using com.ibm.team.repository.dtos;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.service.jsondeserializer
{
    /// <summary>
    /// Deserializes an object from JSON text.
    /// </summary>
    public static class Deserializer
    {

        private static DeserializerException newException(String message, String json)
        {
            RTCTrace.Msg(TraceLevel.Info, message);
            if (json != null)
            {
                RTCTrace.Msg(TraceLevel.Info, json);
            }
            throw new DeserializerException(message, json);
        }

        /// <summary>
        /// Deserializes an object of the given envelope type from a JSON string.
        /// </summary>
        /// <param name="json">The JSOn to be deserialized</param>
        /// <param name="envelopeType">The expected type</param>
        /// <returns>The deserialized DTO object instance</returns>
        /// <exception cref="ArgumentNullException">Thrown if type is null</exception>
        /// <exception cref="DeserializerException">Thrown if serialized text has incompatible type</exception>
        /// <exception cref="CoreException">Thrown if serialized text is invalid</exception>
        public static Object ReadObject(String json, Type envelopeType)
        {
            try
            {
                // The in-memory path is tried first; only OutOfMemoryException drops through to
                // the stream-based fallback below, and every other exception reaches the caller.
                json = GetMicrosoftCompliantJson(json);
                RTCTrace.Msg(TraceLevel.Verbose, "-----------");
                RTCTrace.Msg(TraceLevel.Verbose, JSONObject.PrettyPrint(json));
                RTCTrace.Msg(TraceLevel.Verbose, "-----------");
                using (MemoryStream ms = new MemoryStream(Encoding.Default.GetBytes(json)))
                {
                    // Build a DataContractJsonSerializer object for the expected response type Envelope
                    var serializer = new DataContractJsonSerializer(envelopeType);
                    return serializer.ReadObject(ms);

                }
            }
            catch (OutOfMemoryException)
            {
                //Don't worry this is too big to read in memory as a string into mem. _fallack_
            }

            // The fallback builds the tree again and serializes it to a stream, which the code
            // treats as a FileStream; it is emptied and its file deleted after reading.
            using (Stream ms = GetMicrosoftCompliantJsonStream(json))
            {
                // Fallack Case
                var serializer = new DataContractJsonSerializer(envelopeType);
                object o = serializer.ReadObject(ms);
                string fileName = (ms as FileStream).Name;
                ms.SetLength(0);
                ms.Close();
                if (!String.IsNullOrEmpty(fileName))
                {
                    File.Delete(fileName);
                }
                ms.Dispose();
                return o;
            }
        }

        /// <summary>
        /// Unlike GetMicrosoftCompliantJson, failures while inserting type hints are swallowed
        /// here, so the stream may lack some "__type" members.
        /// </summary>
        private static Stream GetMicrosoftCompliantJsonStream(String json)
        {
            JSONObject jsonRoot = JSONObject.ParseAny(new StringReader(json)) as JSONObject;
            if (jsonRoot == null)
                throw newException(ServiceInterfaceProxyResources.Deserializer_error_could_not_parse, json);

            try
            {
                InsertQualifiedType(jsonRoot);
            }
            catch (Exception) { };

            return jsonRoot.ToStream(false);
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
                return ((Envelope)ReadObject(json, typeof(Envelope))).Body.Response.ReturnValue;

            }
            catch (Exception e)
            {
                string message = String.Format(ServiceInterfaceProxyResources.Deserializer_error_deserialization_failed, e);
                RTCTrace.Msg(TraceLevel.Warning, message);
                throw new DeserializerException(message, json, e);
            }
        }

        // Recursively, insert a qualifier type if a corresponding key is found.
        private static void InsertQualifiedType(object obj)
        {
            if (obj is JSONObject)
            {
                InsertQualifiedTypeInJsonObject(obj as JSONObject);
            }
            else if (obj is JSONArray)
            {
                foreach (object jsonObj in (obj as JSONArray))
                {
                    InsertQualifiedType(jsonObj);
                }
            }
        }

        // Inserts equivalent qualified type in json
        private static void InsertQualifiedTypeInJsonObject(JSONObject response)
        {
            string typeName = response.Get("_eQualifiedClassName") as string;
            if (typeName != null)
            {
                // "__type" goes in at position 0 because DataContractJsonSerializer reads the type
                // hint only from the first member. _eQualifiedClassName takes precedence over the
                // typeName key.
                response.Insert(0, "__type", GetEquivalentType(typeName));
            }
            else
            {
                typeName = response.Get("com.ibm.team.repository.typeName") as string;
                if (typeName != null)
                    response.Insert(0, "__type", GetEquivalentTypeFromTypeName(typeName));
            }

            // Recursing through every value adds hints to nested objects and to objects inside
            // arrays at any depth.
            foreach (object val in response.Values)
            {
                InsertQualifiedType(val);
            }

        }

        private static string FixURIs(string value)
        {
            return value.Replace(@"///", @"//");
        }

        /*
         * String in format "<namespace uri>:<ClassName>"
         * is converted to format "<ClassName>:<namespace uri>"
         * so that it can be deserialized
         */

        private static string GetEquivalentType(string value)
        {
            value = FixURIs(value);

            int index = value.LastIndexOf(':');
            if (index == -1)
            {
                throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_invalid_type_specified,value), null);
            }

            return value.Substring(index + 1) + ":" + value.Substring(0, index);
        }

        /*
         * eg: com.ibm.team.filesystem.common.internal.rest.IShareDTO
         * will be transfomed as
         * IShareDTO:com.ibm.team.filesystem.common.internal.rest
         */
        private static string GetEquivalentTypeFromTypeName(string value)
        {
            // The last '.' splits the class from its namespace; a name with no '.' throws.
            int index = value.LastIndexOf('.');
            if (index == -1)
            {
                throw newException(String.Format(ServiceInterfaceProxyResources.Deserializer_error_invalid_type_specified, value), null);
            }

            return value.Substring(index + 1) + ":" + value.Substring(0, index);
        }

        private static string GetMicrosoftCompliantJson(string json)
        {
            JSONObject jsonRoot = JSONObject.ParseAny(new StringReader(json)) as JSONObject;
            if (jsonRoot == null)
                throw newException(ServiceInterfaceProxyResources.Deserializer_error_could_not_parse, json);

            InsertQualifiedType(jsonRoot);

            return jsonRoot.ToString(false);
        }

        // Deserialize the TeamRepositoryExceptionDTO
        public static TeamRepositoryException DeserializeTeamRepositoryException(string res, string requestURI, int errorCode)
        {
            try
            {
                // Empty bodies, non-object JSON and read errors all give null rather than
                // throwing, so callers must handle a missing exception.
                if (String.IsNullOrEmpty(res))
                {
                    return null;
                }
                JSONObject jsonRoot = JSONObject.ParseAny(new StringReader(res)) as JSONObject;
                if (jsonRoot == null)
                {
                    return null;
                }
                return ReadTeamRepositoryException(jsonRoot, requestURI, errorCode);
            }
            catch (IOException)
            {
                return null;
            }
        }

        private static TeamRepositoryException ReadTeamRepositoryException(JSONObject json,
                                                                           string requestURI, int errorCode)
        {

            // The message is HTML-decoded because the server sends it entity-encoded.
            string errorMessage = json.Get("errorMessage") as string;

            if (errorMessage == null)
            {
                errorMessage = ServiceInterfaceProxyResources.Deserializer_message_unspecified_problem;
            }
            errorMessage = HttpUtility.HtmlDecode(errorMessage);

            /*The errorData and internalReport (in errorData) may be present at the same time, errorData is the only one
            we pass to the new exception. In this case we are messing the errorData weird structure into a normal advices with 
            subadvices. */
            OperationData advices = GetAdviceData((json.Get("errorData") as JSONObject), requestURI);

            //If there is no errorData look for process data (not used but look anyways)
            JSONObject errorAllData = json.Get("errorAllData") as JSONObject;
            if (errorAllData != null && advices == null)
            {
                advices = GetAdviceData((errorAllData.Get("processReportData") as JSONObject), requestURI);
            }

            //If remoteRepository is not null, we need to bubble it up to client catch block
            string remoteRepoUri = null;
            if (errorAllData != null)
            {
                remoteRepoUri = GetStringValue(
                    (errorAllData.Get("class com.ibm.team.repository.common.NotLoggedInException.repositoryUrl") as JSONObject), "string");
            }

            // See if we are in the case of errorStatusData
            JSONObject errorStatusData = json.Get("-errorStatusData") as JSONObject;
            JSONObject errorStatusDataCopy = json.Get("-errorStatusData") as JSONObject;
            if (errorStatusData != null)
            {
                JSONArray exceptions = errorStatusData.Get("-children") as JSONArray;
                if (exceptions != null)
                {
                    // Nested errors under -errorStatusData are only traced as warnings; they are
                    // not attached to the returned exception.
                    foreach (JSONObject busyException in exceptions)
                    {
                        if (busyException != null)
                        {
                            JSONObject busyStatus = busyException.Get("-exception") as JSONObject;
                            if (busyStatus != null)
                            {
                                JSONObject nestedError = busyStatus.Get("nestedError") as JSONObject;
                                if (nestedError != null)
                                {
                                    TeamRepositoryException deserializedNestedError = ReadTeamRepositoryException(nestedError, requestURI, 0);
                                    if (deserializedNestedError != null)
                                    {
                                        RTCTrace.Msg(TraceLevel.Warning, deserializedNestedError.Message);
                                    }

                                }
                            }
                        }
                    }

                }
            }

            // See if we are in the Client version mismatch case
            ClientServerVersionMismatchData versionMistmatchdata = GetClientServerVersionMismatchData((json.Get("errorData") as JSONObject), requestURI);

            JSONObject errorData = json.Get("errorData") as JSONObject;

            // A numeric errorCode in the body overrides the caller's errorCode; a non-numeric one
            // is ignored and the caller's value is kept.
            string errorCodeStr = json.Get("errorCode") as string;
            if (errorCodeStr != null)
            {
                try
                {
                    errorCode = Int32.Parse(errorCodeStr);
                }
                catch (FormatException) { }
            }

            string errorTrace = null;
            JSONArray errorTraceList = json.Get("errorTrace") as JSONArray;
            if (errorTraceList != null)
            {
                errorTrace = errorTraceList.ToString(true);
            }

            TeamRepositoryException nested = null;
            JSONObject nestedError1 = json.Get("nestedError") as JSONObject;
            if (nestedError1 != null)
            {
                // Nested errors are read with errorCode 0 so the outer HTTP code is not copied
                // onto inner causes.
                nested = ReadTeamRepositoryException(nestedError1, requestURI, 0);
            }
            string errorClass = json.Get("errorClass") as string;

            TeamRepositoryException teps = new TeamRepositoryException(errorMessage, requestURI, errorCode,
                                                                   errorTrace, errorClass, nested, null);


            if (advices != null)
            {
                teps.ProcessAdvise = new OperationData[] { advices };
            }

            if (versionMistmatchdata != null)
            {
                teps.VersionMismatchData = versionMistmatchdata;
            }

            if (errorData != null)
            {
                teps.ErrorData = errorData;
            }

            if (errorStatusDataCopy != null)
            {
                teps.ErrorStatusData = errorStatusDataCopy;
            }

            if (remoteRepoUri != null)
                teps.RemoteRepositoryUri = remoteRepoUri;

            return teps;
        }

        private static ClientServerVersionMismatchData GetClientServerVersionMismatchData(JSONObject errorData, string requestURI)
        {
            if (errorData != null)
            {
                String clientVersion = GetStringValue(errorData, "clientVersion");
                String serverVersion = GetStringValue(errorData, "serverVersion");
                String downloadURL = GetStringValue(errorData, "uri");
                // Version-mismatch data is built only when all three fields are present (the
                // values above read UNKNOWN, not empty, when missing).
                if (String.IsNullOrEmpty(errorData.Get("clientVersion") as string) ||
                    String.IsNullOrEmpty(errorData.Get("serverVersion") as string) || String.IsNullOrEmpty(errorData.Get("uri") as string))
                {
                    return null;
                }
                return new ClientServerVersionMismatchData(requestURI)
                {
                    ClientVersion = clientVersion,
                    ServerVersion = serverVersion,
                    DownloadURL = downloadURL
                };
            }
            return null;
        }

        /*
         * Retrieve internalReport(s) data, which are in an array of key-value pairs where the key
         * is a File name entry.  The file type has a 'data' property and a 'javaClass' property.
         * We are only interested in extracting core status data for the user. For v2 we will
         * take all the nested internal report data (the error array results are ignored).
         * @param errorData
         * @return an OperationData instance; or <c>null</c> if no internal report(s) are present
         */

        private static OperationData GetAdviceData(JSONObject errorData, string requestURI)
        {
            if (errorData != null)
            {
                GenericOperation operation = new GenericOperation(requestURI,
                    GetSeverity(errorData), GetStringValue(errorData, "name"));
                JSONArray rInfo = errorData.Get("internalReportInfos") as JSONArray;
                if (rInfo != null && rInfo.Count > 0)
                {
                    GetAdviceData(operation, errorData.Get("description") as string, rInfo, requestURI);
                }
                // Reports are gathered depth-first from internalNestedReports at every level, each
                // adding its internalReportInfos as sub-advice under the one operation.
                List<JSONObject> reports = new List<JSONObject>();
                GetInternalReports(errorData, reports);
                foreach (JSONObject report in reports)
                {
                    rInfo = report.Get("internalReportInfos") as JSONArray;
                    if (rInfo != null && rInfo.Count > 0)
                    {
                        GetAdviceData(operation, GetStringValue(report, "description"), rInfo, requestURI);
                    }
                }
                // Null is returned when no report produced advice, so callers do not attach an
                // empty operation.
                if (operation.HasAdvises)
                {
                    return operation;
                }
            }
            return null;
        }

        private static OperationData GetAdviceData(GenericOperation operation, string description,
                                                   JSONArray rInfo, string requestURI)
        {
            foreach (Object o in rInfo)
            {
                JSONObject fileData = o as JSONObject;
                if (fileData != null)
                {
                    operation.AddAdvise(new SubOperationData(requestURI)
                    {
                        ID = GetStringValue(fileData, "identifier"),
                        Severity = GetSeverity(fileData),
                        Message = GetStringValue(fileData, "summary"),
                        Problem = GetStringValue(fileData, "description"),
                        Data = fileData.Get("data") as string,
                        Reason = description
                    });
                }
            }
            return operation;
        }

        private static void GetInternalReports(JSONObject data, ICollection<JSONObject> reportList)
        {
            if (data != null)
            {
                JSONArray internalReports = data.Get("internalNestedReports") as JSONArray;
                if (internalReports != null)
                {
                    foreach (Object o in internalReports)
                    {
                        if (o is JSONObject)
                        {
                            reportList.Add((JSONObject)o);
                            GetInternalReports((JSONObject)o, reportList);
                        }
                    }
                }
            }
        }

        private static String GetStringValue(JSONObject json, String key)
        {
            string value = null;
            if (json != null)
            {
                value = json.Get(key) as string;
            }
            // Missing, non-string or empty values all become the UNKNOWN resource text, never
            // null.
            if (String.IsNullOrEmpty(value))
                return ServiceInterfaceProxyResources.UNKNOWN;
            return value;
        }

        private static Severity GetSeverity(JSONObject json)
        {
            return Severity.ERROR;
        }

        /// <summary>
        ///  This is added to use in FacadeWorkItemMonitor, 
        ///  specially to parse certain params and return value type.
        /// </summary>
        public static JSONObject DeserializeRawJSON(string json)
        {
            // The text is parsed twice: once to insert "__type" hints, then again from the
            // rewritten text to return the hinted tree.
            json = GetMicrosoftCompliantJson(json);
            Object reText = JSONObject.ParseAny(new StringReader(json));
            if (reText is JSONObject)
            {
                return reText as JSONObject;
            }
            return null;
        }
    }
}
