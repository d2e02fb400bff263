/*
 * Hands out typed REST client proxies for a team repository, one cached instance per requested
 * interface type. Every getter follows the same steps under a lock on the manager: look up
 * typeof(T) (or a fixed interface type) in one shared dictionary, and on a miss call a static
 * factory on a specific invocation-proxy class with the stored repository and cookie callback,
 * then store and return the result. Because all getters share that dictionary and nothing is ever
 * removed, the first getter to ask for a given type decides which proxy class serves that type for
 * the rest of the manager's life.
 */
namespace com.ibm.team.repository.service.rest
{
	using System;
	using ICookieContainer = System.Net.CookieContainer;
	using System.Collections.Generic;
	using com.ibm.team.repository.client;
	using com.ibm.team.repository.service.rest.internalimpl;
	using com.ibm.team.repository.common;

    /// <summary>
    /// Builds one transparent REST proxy per interface type and keeps it for the lifetime of the
    /// manager; every getter locks on this instance so two threads asking for the same type get the
    /// same proxy.
    /// </summary>
    public class ServiceInterfaceManager : com.ibm.team.repository.service.rest.@internal.IRepositoryRestServiceInterfaceManager
   {
      /// <summary>
      /// Passed unchanged to every factory call; the constructor does not check it, so a null here
      /// reaches each factory.
      /// </summary>
      readonly ITeamRepository repository;
      /// <summary>
      /// Keyed by the requested interface type only, not by which factory built it, so asking for
      /// the same T through two different getters returns whichever proxy was built first.
      /// </summary>
      readonly IDictionary<Type,Object> serviceInterfaces;
      /// <summary>
      /// Stored only to be forwarded; the manager itself never calls this delegate.
      /// </summary>
      readonly RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;

      /// <summary>
      /// The dictionary starts empty, so the first request for each type always goes to a factory.
      /// </summary>
      public ServiceInterfaceManager(ITeamRepository repository, RepositoryRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
      {
         this.repository = repository;
         this.acquireCookieContainer = acquireCookieContainer;
         this.serviceInterfaces = new Dictionary<Type,Object>();
      }
      
      /// <summary>
      /// Check, create and store all happen under the lock; moving creation outside it would let
      /// two callers each build and cache a different proxy.
      /// </summary>
      public T GetModeledRestServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            // The key is typeof(T) and the stored value came from a call with that same T, so the
            // cast below matches. If a factory ever returned null, that null would be stored,
            // found here on later calls and returned without a rebuild.
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
			// The repository and cookie callback are handed to every proxy, so all proxies from
			// this manager share one session source.
			T result = ModeledRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            // Plain indexer assignment is enough because the lock rules out a second insert for
            // the same key between the check and this store.
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// If T was first requested through GetModeledRestServiceInterface, this returns that modeled
      /// proxy and WorkItemRestInvocationProxy is never used for T.
      /// </summary>
      public T GetWorkItemRestServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
			T result = WorkItemRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// Build-service proxy: methods starting with "get" send their parameters in the query
      /// string, and other methods send them as the body.
      /// </summary>
      public T GetBuildRestServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
			T result = BuildRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// Same type key as the other getters, so calling this with a T already built by
      /// GetBuildRestServiceInterface returns that query-string proxy instead of a path-style one.
      /// </summary>
      public T GetBuildUrlServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
         T result = BuildUrlInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// Built by its own factory class; the shared key still means an earlier proxy for the same T
      /// wins.
      /// </summary>
      public T GetBuildResultPutServiceInterface<T>()
      {
         lock (this)
         {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
            T result = BuildResultPutInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key] = result;
            return result;
         }

      }

      /// <summary>
      /// Same check, create and store steps as the put getter, with the delete factory.
      /// </summary>
      public T GetBuildResultDeleteServiceInterface<T>()
      {
         lock (this)
         {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
            T result = BuildResultDeleteInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key] = result;
            return result;
         }

      }

      public T GetBuildResultContributionServiceInterface<T>()
      {
         lock (this)
         {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
            // Built by BuildRequestCheckInvocationProxy; the cache key is still typeof(T), so this
            // and GetBuildRequestCheckServiceInterface share an entry when called with the same T.
            T result = BuildRequestCheckInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key] = result;
            return result;
         }

      }

      /// <summary>
      /// Shares its factory with GetBuildResultContributionServiceInterface, so either getter
      /// yields the same kind of proxy for a given T.
      /// </summary>
      public T GetBuildRequestCheckServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
         T result = BuildRequestCheckInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// This cache belongs to this manager alone; a WebRequestServiceInterfaceManager keeps its
      /// own dictionary, so a feed proxy built there is a separate object.
      /// </summary>
      public T GetFeedRestServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
			T result = FeedRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

       /// <summary>
       /// The attachment factory receives the same repository and cookie callback as every other
       /// proxy here.
       /// </summary>
       public T GetAttachmentRestServiceInterface<T>()
       {
           lock (this)
           {
               Type key = typeof(T);
               if (serviceInterfaces.ContainsKey(key))
                   return (T)serviceInterfaces[key];
               T result = AttachmentRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }

       }

       /// <summary>
       /// Returns a CALMLinkDocumentRestInvocationProxy, whose setCookie call is handled locally; a
       /// cookie set on this cached proxy stays in place for all later users of the same T.
       /// </summary>
       public T GetCALMRestServiceInterface<T>()
       {
          lock (this)
          {
             Type key = typeof(T);
             if (serviceInterfaces.ContainsKey(key))
                return (T)serviceInterfaces[key];
             T result = CALMLinkDocumentRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
             serviceInterfaces[key] = result;
             return result;
          }

       }

       /// <summary>
       /// Same steps again with the resource factory; asking for the same T through another getter
       /// first changes which proxy class comes back.
       /// </summary>
       public T GetResourceRestServiceInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
			T result = ResourceRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// Held under the same lock on the manager as every other getter, so only one proxy of any
      /// kind is built at a time.
      /// </summary>
      public T GetRemoteContentRestServiceInterface<T>()
      {
         lock (this)
         {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
            // Remote content, resource content, OSLC content, compact rendering and XML proxies
            // come from their own factory methods rather than CreateServerRestProxy.
            T result = RemoteContentRestInvocationProxy.CreateRemoteContentRestProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key] = result;
            return result;
         }

      }

      /// <summary>
      /// Created through CreateResourceContentProxy rather than CreateServerRestProxy, keyed by
      /// typeof(T) like the rest.
      /// </summary>
      public T GetResourceContentInterface<T>()
      {
         lock (this)
         {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
            T result = ResourceContentInvocationProxy.CreateResourceContentProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key] = result;
            return result;
         }

      }
       
       /// <summary>
       /// The OSLC variant uses its own factory class and method name.
       /// </summary>
       public T GetResourceOSLCContentInterface<T>()
       {
           lock (this)
           {
               Type key = typeof(T);
               if (serviceInterfaces.ContainsKey(key))
                   return (T)serviceInterfaces[key];
               T result = ResourceContentOSLCInvocationProxy.CreateResourceContentOSLCProxy<T>(repository, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }

       }

       /// <summary>
       /// Compact-rendering proxies are built by CreateCompactRenderingInvocationProxy.
       /// </summary>
       public T GetCompactRenderingInterface<T>() {
         lock(this) {
            Type key = typeof(T);
            if (serviceInterfaces.ContainsKey(key))
               return (T)serviceInterfaces[key];
			   T result =CompactRenderingInvocationProxy.CreateCompactRenderingInvocationProxy<T>(repository, acquireCookieContainer);
            serviceInterfaces[key]=result;
            return result;
         }
         
      }

      /// <summary>
      /// The key is fixed to IXMLContentService, so this getter and any generic getter called with
      /// that type share one cached proxy.
      /// </summary>
      public IXMLContentService GetXmlContentInterface() {
			// lock(this) locks the manager instance itself, so any outside code that also locks on
			// this manager holds up every getter.
			lock(this) {
				Type key = typeof(IXMLContentService);
				// The stored entry was created for IXMLContentService, either here or by a generic
				// getter called with that type, so "as" finds the expected interface.
				if (serviceInterfaces.ContainsKey(key))
					return serviceInterfaces[key] as IXMLContentService;
				IXMLContentService result =XmlContentInvocationProxy.CreateXmlContentProxy<IXMLContentService>(repository, acquireCookieContainer);
				serviceInterfaces[key]=result;
				return result;
			}
      }

       /// <summary>
       /// Keyed by the fixed IGenericWebService type; the proxy comes from GenericInvocationProxy's
       /// CreateXmlContentProxy method.
       /// </summary>
       public IGenericWebService GetGenericContentInterface()
       {
           lock (this)
           {
               Type key = typeof(IGenericWebService);
               if (serviceInterfaces.ContainsKey(key))
                   return serviceInterfaces[key] as IGenericWebService;
               IGenericWebService result = GenericInvocationProxy.CreateXmlContentProxy<IGenericWebService>(repository, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }
       }
       /// <summary>
       /// Keyed by IRichHoverUrlService; a generic getter called earlier with that type would
       /// supply the cached proxy instead of RichHoverUrlInvocationProxy.
       /// </summary>
       public IRichHoverUrlService GetRichHoverContentInterface()
       {
           lock (this)
           {
               Type key = typeof(IRichHoverUrlService);
               if (serviceInterfaces.ContainsKey(key))
                   return serviceInterfaces[key] as IRichHoverUrlService;
               IRichHoverUrlService result = RichHoverUrlInvocationProxy.CreateServerRestProxy<IRichHoverUrlService>(repository, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }
       }

       /// <summary>
       /// Script-provider proxies come from
       /// ScriptProviderRestInvocationProxy.CreateServerRestProxy.
       /// </summary>
       public T GetScriptProviderRestServiceInterface<T>()
       {
           lock (this)
           {
               Type key = typeof(T);
               if (serviceInterfaces.ContainsKey(key))
                   return (T)serviceInterfaces[key];
               T result = ScriptProviderRestInvocationProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }

       }

       /// <summary>
       /// The download proxy goes into the same shared dictionary, so a download type requested
       /// earlier through any other getter returns that earlier proxy.
       /// </summary>
       public T GetContentDownloadProxy<T>()
       {
           lock (this)
           {
               Type key = typeof(T);
               if (serviceInterfaces.ContainsKey(key))
                   return (T)serviceInterfaces[key];
               T result = ContentDownloadProxy.CreateServerRestProxy<T>(repository, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }
       }
   }
}
