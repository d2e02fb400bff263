/*
 * Builds the browser form the host runs by loading a named class from a named assembly file
 * through reflection. It falls back to a plain WinFormsBrowserForm when either name is null or any
 * step throws. One lazily created factory is shared through DefaultInstance.
 */
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.webui.winform;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Remoting;

namespace com.ibm.team.process.webui
{
    public class WinFormFactory
    {
        private static object lockClass = new object();

        private static WinFormFactory instance;

        private WinFormFactory()
        {
        }

        public static WinFormFactory DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    // Tested inside the lock so that concurrent first callers create only one
                    // factory.
                    if (instance == null)
                        instance = new WinFormFactory();
                }
                return instance;
            }
        }

        public WinFormsBrowserForm CreateWinForm(string assemblyname, string classname)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "Entered CreateWinForm method");
            if (assemblyname != null && classname != null)
            {
                try
                {
                    Assembly.LoadFrom(assemblyname);
                    RTCTrace.Msg(TraceLevel.Verbose, "Assembly loaded successfully!");
                    RTCTrace.Msg(TraceLevel.Verbose, "Going to instantiate class: " + classname);
                    // The class needs a public parameterless constructor, and the object comes
                    // back wrapped in an ObjectHandle.
                    ObjectHandle instance = System.Activator.CreateInstanceFrom(assemblyname, classname);
                    RTCTrace.Msg(TraceLevel.Verbose, "Class instantiated successfully: " + classname);
                    // A class not derived from WinFormsBrowserForm throws here and lands in the
                    // catch, which gives the default form.
                    return (WinFormsBrowserForm)instance.Unwrap();
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Failed to initialize web editor of type: " + e);
                }
            }

            RTCTrace.Msg(TraceLevel.Verbose, "Initializing the default web editor");
            return new WinFormsBrowserForm();
        }
    }
}
