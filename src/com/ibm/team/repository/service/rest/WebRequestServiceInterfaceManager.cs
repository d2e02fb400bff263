/*
 * Creates REST proxies for service interfaces on demand and caches one per interface type, so
 * repeated requests for the same type return the same object. Every proxy it builds shares the
 * connection info and cookie-container callback passed to the constructor.
 */
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest.internalimpl;
using System;
using ICookieContainer = System.Net.CookieContainer;
using System.Collections.Generic;

namespace com.ibm.team.repository.service.rest
{
   public class WebRequestServiceInterfaceManager
   {
      readonly WebConnectionInfo webConnectionInfo;
      readonly IDictionary<Type, Object> serviceInterfaces;
      readonly WebRestInvocationProxy.AcquireCookieContainer acquireCookieContainer;

      public WebRequestServiceInterfaceManager(WebConnectionInfo webConnectionInfo, WebRestInvocationProxy.AcquireCookieContainer acquireCookieContainer)
      {
         this.serviceInterfaces = new Dictionary<Type, Object>();
         this.webConnectionInfo = webConnectionInfo;
         this.acquireCookieContainer = acquireCookieContainer;
      }

       public T GetFeedRestServiceInterface<T>()
       {
           // Locking the whole lookup-and-create step keeps two threads from both building a proxy
           // for the same type and storing different instances.
           lock (this)
           {
               Type key = typeof(T);
               if (serviceInterfaces.ContainsKey(key))
                   return (T)serviceInterfaces[key];
               T result = FeedRestInvocationProxy.CreateServerRestProxy<T>(webConnectionInfo, acquireCookieContainer);
               serviceInterfaces[key] = result;
               return result;
           }

       }
   }
}
