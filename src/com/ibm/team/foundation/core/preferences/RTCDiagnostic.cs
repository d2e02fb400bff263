using System.Diagnostics;

namespace com.ibm.team.foundation.core.preferences
{
    /// <summary>
    /// The switch is read from the "RTCTraceLevel" entry in the application configuration.
    /// </summary>
    public class RTCDiagnostic
    {
        // Top level tool public static variables
        public static readonly TraceSwitch GlobalTraceLevel = new TraceSwitch("RTCTraceLevel", "Controls global trace level");
    }
}
