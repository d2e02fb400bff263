/*
 * Turns calls on an attachment service interface into HTTP requests through a transparent proxy
 * whose overrides shape each request. The method-name prefix picks the target: a "get" call with a
 * string first argument fetches that string as the URI, and other calls go to the attachment
 * service path with generated query parameters. The request body is a multipart file upload built
 * from the path formed from the third argument's fields, using the same boundary that
 * GetContentType declares. Replies to "post" calls are read as HTML and scanned for an attachment
 * id or a JSON fragment, while replies to all other calls are returned as raw bytes.
 */
namespace com.ibm.team.repository.service.rest.internalimpl
{
   using System;
   using System.Collections.Specialized;
   using System.Diagnostics;
   using System.Text;
   using System.IO;
   using System.Runtime.Remoting.Messaging;
   using System.Reflection;
   using com.ibm.team.foundation.dtos;
   using com.ibm.team.foundation.service;
   using com.ibm.team.repository.client;
   using com.ibm.team.repository.common;
   using com.ibm.team.repository.service;
   using com.ibm.team.foundation.service.jsonserializer;

   public class AttachmentRestInvocationProxy : RepositoryRestInvocationProxy
   {
       private static readonly Encoding EncodingUtf8 = Encoding.UTF8;

       public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
       {
           // Calls made on the returned object are routed as messages to this instance's
           // overrides.
           return (T)new AttachmentRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
       }

       internal AttachmentRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
           : base(myType, repository, acquireCookieContainer)
       { }

       protected override void ConfigureRequest(RequestState rs)
       {
           base.ConfigureRequest(rs);
           // Upload replies are parsed as HTML text in ProcessResponse.
           rs.Request.Accept = "text/html";
           
       }
      /// <param name="body">May be null or string.empty, indicating, no body</param>
      protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
      {
          // For example, a call getX(someUrl) requests someUrl exactly as given, with no query
          // parameters added.
          if (mc.MethodName.StartsWith("get") && mc.Args[0] is String)
          {
            uri = mc.Args[0] as String;
            body = String.Empty;
          }
          else
          {
              String baseUri = BuildRestGenerateUri(mc);
              String parameters = GenerateParameters(mc);
              uri = baseUri + "?" + parameters;
              body = mc.MethodName.StartsWith("post") ? parameters : String.Empty;
          }
      }

      protected override byte[] GenerateBodyContents(MethodCallMessageWrapper wrapper, String body)
      {
          return GenerateMultiPartBodyFile(wrapper);
      }

      /// <summary>
      /// Post calls and calls with any other prefix share the service root, while get calls add the
      /// fixed Attachment path.
      /// </summary>
      protected String BuildRestGenerateUri(IMethodMessage mc)
      {
          if (mc.MethodName.StartsWith("post"))
          {
              return GetBaseURI() + "service/com.ibm.team.workitem.service.internal.rest.IAttachmentRestService/";
          }
          else if (mc.MethodName.StartsWith("get"))
          {
           return GetBaseURI() + "service/com.ibm.team.workitem.service.internal.rest.IAttachmentRestService/repo/csid/Attachment";
          }
          else 
              return GetBaseURI() + "service/com.ibm.team.workitem.service.internal.rest.IAttachmentRestService/"; 
      }

       protected override string GetContentType()
       {
           // The boundary here must match the one written into the body header and end marker in
           // GenerateMultiPartBodyFile, or the server cannot split the parts.
           return "multipart/form-data; boundary=---------------------------9849436581144108930470211272";
       }

      protected override Object ProcessResponse(IMethodMessage mc, byte[] response)
      {

          if (mc.MethodName.StartsWith("post"))
          {
              String responseHTML = System.Text.Encoding.UTF8.GetString(response);
              if (responseHTML.Contains("File Upload Response"))
              {
                  // The id is the text between the first colon and the first comma in the whole
                  // reply: "...id:abc123,..." yields "abc123".
                  int startIndexOfAttachmentUniqueId = responseHTML.IndexOf(":") + 1;
                  int endIndexOfAttachmentUniqueId = responseHTML.IndexOf(",");
                  String uniqueItemId = responseHTML.Substring(startIndexOfAttachmentUniqueId, endIndexOfAttachmentUniqueId - startIndexOfAttachmentUniqueId);
                  return uniqueItemId;
              }
              else if (responseHTML.Contains("uuid") && responseHTML.Contains("</textarea></body></html>"))
              {
                  // The result runs from just after "files": to one character before the closing
                  // tags, so for "files":[{...}]}</textarea> it is [{...}], with the last brace
                  // dropped by the -1.
                  Int32 startIndexOfAttachmentUniqueId = responseHTML.IndexOf("\"files\":") + "\"files\":".Length;
                  Int32 endIndexOfAttachmentUniqueId = responseHTML.IndexOf("</textarea></body></html>") - 1;
                  String jsonResponse = responseHTML.Substring(startIndexOfAttachmentUniqueId, endIndexOfAttachmentUniqueId - startIndexOfAttachmentUniqueId);
                  return jsonResponse;
              }
          }
          else
              return response;
          // A post reply that matches neither marker yields null.
          return null;
      }
      private byte[] GenerateMultiPartBodyFile(IMethodMessage message)
      {
          // Only calls with exactly three arguments produce a body, and every other call gets
          // null.
          Int32 paramCount = message.ArgCount;
          try
          {
              if (paramCount == 3)
              {
                  String additionalParameterValue = GetAdditionalParameterValue(message);
                  NameValueCollection formData = new NameValueCollection();
                  formData.Add("name", "uploadFileInput");
                  // Only the file-name part goes into the form, so "C:\tmp\a.txt" is sent as
                  // "a.txt". The whole value is used when no name part can be extracted.
                  String name = Path.GetFileName(additionalParameterValue);
                  formData.Add("filename", !String.IsNullOrEmpty(name) ? name : additionalParameterValue);

                  System.IO.Stream formDataStream = new System.IO.MemoryStream();
                  // The part header holds the boundary line, the form field and file name, a
                  // generic content type, and the blank line that must come before the raw file
                  // bytes.
                  String header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"uploadFileInput\"; filename=\"{1}\";\r\nContent-Type: {2}\r\n\r\n", "---------------------------9849436581144108930470211272", formData["filename"], "application/unknown");
                  byte[] formItemBytes = EncodingUtf8.GetBytes(header);
                  formDataStream.Write(formItemBytes, 0, formItemBytes.Length);

                  // The file is copied in 4096-byte chunks until Read returns 0 at end of file.
                  byte[] buffer = new byte[4096];
                  FileStream fileStream = new System.IO.FileStream(additionalParameterValue, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                  int bytesRead = 0;
                  while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                  {
                      formDataStream.Write(buffer, 0, bytesRead);
                  }

                  fileStream.Close();
                  // Include the end in the request body
                  byte[] endBoundaryBytes = EncodingUtf8.GetBytes("\r\n-----------------------------9849436581144108930470211272--\r\n");
                  formDataStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);

                  // The stream is rewound so the following Read copies the whole body from the
                  // start.
                  formDataStream.Position = 0;

                  byte[] formByteArray = new byte[formDataStream.Length];
                  formDataStream.Read(formByteArray, 0, formByteArray.Length);
                  formDataStream.Close();

                  return formByteArray;
              }
          }
          catch (Exception e)
          {
              // Any failure, such as a file that cannot be opened, is traced and leads to a null
              // body.
              com.ibm.team.RTC.NET.diagnostic.RTCTrace.Msg(TraceLevel.Error, "Error Generating MultiPartBodyFile " + e.Message);
          }
          return null;
      }

      /// <summary>
      /// Returns an empty string unless the method has at least three parameters and the third is
      /// declared as an IParameterWrapper. Otherwise it concatenates the values of that argument's
      /// fields in the order GetFields returns them, with no separator. For example, a
      /// ParamReassignLicenses with source "s" and target "t" gives "st".
      /// </summary>
      private String GetAdditionalParameterValue(IMethodMessage mc)
      {
          ParameterInfo[] parameters = mc.MethodBase.GetParameters();
          if (parameters.Length < 3)
          {
              return String.Empty;
          }
          Type parameterType = parameters[2].ParameterType;
          if (!typeof(IParameterWrapper).IsAssignableFrom(parameterType))
          {
              return String.Empty;
          }
          Object obj = mc.Args[2];
          FieldInfo[] fields = parameterType.GetFields();
          StringBuilder paramValue = new StringBuilder();
          foreach (FieldInfo field in fields)
          {
              if (!field.IsStatic && !field.IsInitOnly)
              {
                  Type type = field.FieldType;
                  Object val = field.GetValue(obj);
                  if (val != null && !type.IsArray)
                  {
                      String valueString = ConvertParameterToString(val);
                      paramValue.Append(valueString);
                  }
              }
          }
          return paramValue.ToString();
      }

      /// <summary>
      /// A nested wrapper is written as JSON, and any other value uses ToString.
      /// </summary>
      static String ConvertParameterToString(Object valueObj)
      {
          if (valueObj is IParameterWrapper)
              return JSONSerializer.ToJSONString((IParameterWrapper)valueObj);
          return valueObj.ToString();
      } // ConvertParameterToString
   }
}
