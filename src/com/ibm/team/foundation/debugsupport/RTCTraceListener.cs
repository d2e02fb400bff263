/*
 * Trace listener that forwards every written string, whole lines or fragments, to the data model's
 * AddNewLogMessage, which turns each one into a separate log entry.
 */
using System.Diagnostics;

namespace com.ibm.team.foundation.debugsupport
{
    internal class RTCTraceListener : TraceListener
    {
        public RTCTraceListener(RTCDebugViewDataModel model)
        {
            this.logger = model;
            // Registration is global, so all Trace output in the process reaches this model.
            Trace.Listeners.Add(this);
        }

        public override void Write(string message)
        {
            logger.AddNewLogMessage(message);
        }

        public override void WriteLine(string message)
        {
            logger.AddNewLogMessage(message);
        }

        private RTCDebugViewDataModel logger { get; set; }

        internal void Start(RTCDebugViewDataModel rTCDebugViewDataModel)
        {
            this.logger = rTCDebugViewDataModel;
        }
    }
}
