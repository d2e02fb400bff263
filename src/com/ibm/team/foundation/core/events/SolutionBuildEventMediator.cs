/*
 * Broadcasts completion of a solution build to any subscribers, carrying a dictionary of messages
 * keyed by string. A single shared mediator is reached through DefaultInstance. OnBuildDone calls
 * each BuildDone handler in turn, tracing but swallowing any handler's exception so the rest still
 * run.
 */
using System;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Collections.Generic;

namespace com.ibm.team.foundation.core.events
{
    /// <summary>
    /// MessageList can be set only in the constructor, and it keeps the dictionary reference it was
    /// given.
    /// </summary>
    public class BuildEventArgs : EventArgs
    {
        public IDictionary<string, MessageInfomation> MessageList { get; private set; }
        public BuildEventArgs(IDictionary<string, MessageInfomation> messageList)
        {
            MessageList = messageList;
        }
    }

    public class SolutionBuildEventMediator
    {
        private static SolutionBuildEventMediator instance = null;
        private static readonly Object lockInstance = new Object();
        public event EventHandler<BuildEventArgs> BuildDone;

        private SolutionBuildEventMediator() { }


        public static SolutionBuildEventMediator DefaultInstance
        {
            get
            {
                // The lock makes sure that concurrent first reads produce only one mediator.
                lock (lockInstance)
                {
                    if (instance == null)
                    {
                        instance = new SolutionBuildEventMediator();
                        
                    }
                }
                return instance;
            }

        }

        public void OnBuildDone(IDictionary<string,MessageInfomation> messageList)
        {
            if (BuildDone != null)
            {
                foreach (var @delegate in BuildDone.GetInvocationList())
                {
                    try
                    {
                        // Each handler gets its own BuildEventArgs, but all of them wrap the same
                        // dictionary, so a handler that modifies it changes what later handlers
                        // see.
                        @delegate.DynamicInvoke(new object[] { this, new BuildEventArgs(messageList) });
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "SolutionBuildEventMediator::OnBuildDone: " + e.Message);

                    }

                }
            }

        }

        
    }

    
}
