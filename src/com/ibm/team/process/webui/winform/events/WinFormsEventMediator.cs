namespace com.ibm.team.process.webui.winform.events
{
    using System;
    using System.Diagnostics;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Process-wide hub letting components raise and handle browser form registration without
    /// referencing each other.
    /// </summary>
    public class WinFormsEventMediator
    {
        // Define the event handlers.
        public event EventHandler<EventArgs> RegisterBrowserFormsEvent;

        // Define the singleton implementation.
        private static WinFormsEventMediator instance = null;

        // Define a static lock object (used in the singleton pattern implementation).
        private static object lockInstance = new object();

        private WinFormsEventMediator()
        {

        } // end ctor

        // The public getter of the singleton implementation.
        public static WinFormsEventMediator DefaultInstance
        {
            get
            {
                // The lock makes first creation race-free when several threads read the instance
                // at once.
                lock (lockInstance)
                {
                    if (instance == null)
                        instance = new WinFormsEventMediator();
                }

                return instance;
            }
        } // end public getter of the singleton implementation

        // Define the methods which raise the events.
        public void RaiseRegisterBrowserFormsEvent(EventArgs args)
        {
            RTCTrace.Msg(TraceLevel.Info, @"WinFormsEventMediator::RegisterBrowserFormsEvent: Raising event");

            // Each handler runs in its own try block, so one failing subscriber does not stop
            // later ones; DynamicInvoke wraps their exceptions, which are only logged.
            if (RegisterBrowserFormsEvent != null)
                foreach (Delegate handler in RegisterBrowserFormsEvent.GetInvocationList())
                {
                    try
                    {
                        handler.DynamicInvoke(this, args);
                    }
                    catch (Exception ex)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, @"ProcessEventMediator::RegisterBrowserFormsEvent: Error responding to register browser forms event: " + ex.ToString());
                    }
                }

            RTCTrace.Msg(TraceLevel.Info, @"ProcessEventMediator::RegisterBrowserFormsEvent: Completed RegisterBrowserFormsEvent");
        } // end RaiseRegisterBrowserFormsEvent


    } // end class WinFormsEventMediator
} // end ns com.ibm.team.process.webui.winform.events
