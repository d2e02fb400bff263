/*
 * Maps calls on a build service interface to JSON REST requests. The URI is the base URI, then the
 * service name (taken from a RestServiceNameAttribute, or else the interface's full type name),
 * then "/" and the method name without its "get" or "post" prefix. Get calls send their parameters
 * in the query string, and other calls send the text after the first '=' of the generated
 * parameters as the body. Replies are decoded as UTF-8, have some keys renamed, are wrapped in a
 * CustomEnvelopeAttribute prefix and suffix when both are given, and are then deserialized into
 * the method's return type.
 */
namespace com.ibm.team.repository.service.rest.internalimpl
{
   using System;
   using System.Reflection;
   using System.Runtime.Remoting.Messaging;
   using System.Text;
   using com.ibm.team.foundation.service;
   using com.ibm.team.repository.client;

   using com.ibm.team.repository.common;
   using com.ibm.team.repository.service;
   using com.ibm.team.foundation.dtos;
   using com.ibm.team.foundation.service.jsondeserializer;

   public class BuildRestInvocationProxy : RepositoryRestInvocationProxy
   {
       public static T CreateServerRestProxy<T>(ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
       {
           return (T)new BuildRestInvocationProxy(typeof(T), repository, acquireCookieContainer).GetTransparentProxy();
       }

       internal BuildRestInvocationProxy(Type myType, ITeamRepository repository, AcquireCookieContainer acquireCookieContainer)
           : base(myType, repository, acquireCookieContainer)
       { }


      /// <param name="body">May be null or string.empty, indicating, no body</param>
      protected override void EvaluateUriAndParameters(IMethodMessage mc, out String uri, out String body)
      {
         String baseUri = BuildRestGenerateUri(mc);
         String parameters = GenerateParameters(mc);
          // For example, getBuildResult on an interface with no name attribute becomes base +
          // "Ns.IBuildService/BuildResult?" + the parameters.
          if (mc.MethodName.StartsWith("get"))
          {
              uri = baseUri + "?" + parameters;
              body = String.Empty;
          }
          else
          {
              uri = baseUri;
              body = parameters;
          }
      }

      protected override String GetContentType() {
         return "text/json";
      }

      protected String GenerateParameters(IMethodMessage mc)
      {
          if (mc.MethodName.StartsWith("get"))
          {
              return base.GenerateParameters(mc);
          }
          else
          {
              String generatedParameters = base.GenerateParameters(mc);
              // For non-get calls only the value after the first '=' is kept and passed through
              // DecodeURLPart: "param=xyz" gives "xyz".
              return WebRequestInvocationProxy.DecodeURLPart(generatedParameters.Substring(generatedParameters.IndexOf("=") + 1));
          }
      }

      protected String BuildRestGenerateUri(IMethodMessage mc)
      {
          String uri = null;
          if (mc.MethodName.StartsWith("post"))
          {
              Int32 prefixLength = "post".Length;
              // "postSave" becomes "Save". A name with neither prefix leaves uri null, so the path
              // ends with "/".
              uri = mc.MethodName.Substring(prefixLength, mc.MethodName.Length - prefixLength);
          }
          else if (mc.MethodName.StartsWith("get"))
          {
              Int32 prefixLength = "get".Length;
              uri = mc.MethodName.Substring(prefixLength, mc.MethodName.Length - prefixLength);
          }
          return GetBaseURI() + EvaluateServiceName(mc) + "/"+ uri;
      }

      protected static String EvaluateServiceName(IMethodMessage mc)
      {
          foreach (Object obj in mc.MethodBase.GetCustomAttributes(false))
          {
              if (obj is RestServiceNameAttribute)
              {
                  RestServiceNameAttribute attr = (RestServiceNameAttribute) obj;
                  return attr.Name;
              }
          }
          // TypeName is assembly-qualified, so cutting at the first comma leaves the full type
          // name: "A.B.IService, Asm" becomes "A.B.IService".
          return mc.TypeName.Remove(mc.TypeName.IndexOf(","));
      }

      /// <summary>
      /// Uses the first CustomEnvelopeAttribute found, and leaves both outputs null when the method
      /// has none.
      /// </summary>
      protected static void GetEnvelopSuffixPrefix(IMethodMessage mc, out String prefix, out String suffix)
      {
         prefix = null;
         suffix = null;
         foreach (Object obj in mc.MethodBase.GetCustomAttributes(false))
         {
            if (obj is CustomEnvelopeAttribute)
            {
               CustomEnvelopeAttribute attr = (CustomEnvelopeAttribute) obj;
               prefix = attr.Prefix;
               suffix = attr.Suffix;
               return;
            }
         }
      }

       protected override Object ProcessResponse(IMethodMessage mc, byte[] response)
       {
           Type returnType = ((MethodInfo)mc.MethodBase).ReturnType;
           String jsonResponse = System.Text.Encoding.UTF8.GetString(response);
           // Every occurrence is rewritten, in values as well as keys, before deserializing, so
           // the return types are matched against the rewritten names.
           jsonResponse = jsonResponse.Replace("modifiedBy", "m_difiedBy");
           jsonResponse = jsonResponse.Replace("details", "d_tails");
           String envelopPrefix;
           String envelopSuffix;
           GetEnvelopSuffixPrefix(mc, out envelopPrefix, out envelopSuffix);
           // Wrapping applies only when both parts are non-empty. A prefix of {"r": with a suffix
           // of } turns a bare array into an object.
           if (!String.IsNullOrEmpty(envelopPrefix) && !String.IsNullOrEmpty(envelopSuffix))
           {
               jsonResponse = jsonResponse.Insert(0, envelopPrefix) + envelopSuffix;
           }
           // Because the envelope is only added when both parts are present, this check catches an
           // empty reply only when no envelope was added.
           if (String.IsNullOrEmpty(jsonResponse))
               return null;
           return Deserializer.ReadObject(jsonResponse, returnType);
       }
   }
}
