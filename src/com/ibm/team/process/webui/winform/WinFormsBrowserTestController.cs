using System;
using System.Linq;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.core.ipc;
using System.IO.Pipes;

namespace com.ibm.team.process.webui.winform
{
    /// <summary>
    /// Waits on a local named pipe for a test harness to announce its process id and pipe key, then
    /// answers with this process id.
    /// </summary>
    public class WinFormsBrowserTestController
    {
        private NamedPipeServerStream pingEventsPipeServer = null;
        private RtcPipeStream pingReadWriteStream = null;

        private string pingEventsPipeName;
        /// <summary>
        /// Fixed suffix appended to the pipe name; the harness must connect to the same name for
        /// the handshake to work.
        /// </summary>
        private String TEST_PIPE_KEY = "21082014";

        public WinFormsBrowserTestController()
        {
            pingEventsPipeName = "test_events" + TEST_PIPE_KEY;
        } // end ctor WinFormsBrowserTestController

        /**
         * Input: None
         * Output: pass by reference, String processId, String pipeKey
         * 
         * This blocks until the test connection pipe data is available
         */
        public void ReadTestConnectionDataOnPipeStream(out String processId, out String pipeKey)
        {
            // Both outputs stay null if the pipe cannot be set up or reading throws, so callers
            // must check for null.
            processId = null;
            pipeKey = null;

            try {  
                // Create the test events channel - the WinformsBrowserAgent must have
                // a process id delivered via this channel in order to set and monitor 
                // the browser's heart beat

                RTCTrace.Msg(TraceLevel.Verbose, "Creating test events pipe");
                CreateTestEventsPipe();

                // Loops until a well-formed message arrives; messages that do not start with
                // "processId" or lack a pipeKey pair are skipped without reply.
                while (true)
                {
                    // read the message
                    String buff = pingReadWriteStream.ReadString();

                    // message should look like "processId=1234,pipeKey=127473627351"

                    if (!String.IsNullOrEmpty(buff) &&
                        buff.StartsWith("processId", StringComparison.OrdinalIgnoreCase))
                    {
                        // Only the first two comma-separated parts are used, so
                        // "processId=1234,pipeKey=99,extra=1" still yields 1234 and 99.
                        String[] keyVal = buff.Split(',');
                        if (keyVal.Length >= 2)
                        {
                            // The key name before '=' in the first part is not checked beyond the
                            // StartsWith test, so "processIdX=5,pipeKey=7" is accepted with
                            // process id 5.
                            String[] pidArr = keyVal[0].Split('='); 
                            String[] testPipeKeyArr = keyVal[1].Split('=');
                            
                            // Values containing '=' are cut at the first one: "pipeKey=a=b" gives
                            // "a".
                            if (pidArr.Length >= 2 && testPipeKeyArr.Length >= 2 &&
                                String.Equals(testPipeKeyArr[0], "pipeKey", StringComparison.OrdinalIgnoreCase))
                            {
                                // found what looks like the right message

                                processId = pidArr[1];
                                pipeKey = testPipeKeyArr[1];

                                // before returning, return the winforms process id to the test
                                // to acknowldge that the process and pipe connection has been established

                                pingReadWriteStream.WriteString(Process.GetCurrentProcess().Id.ToString());

                                RTCTrace.Msg(TraceLevel.Verbose, @"WinFormsBrowserTestController.ReadTestConnectionDataOnPipeStream: connection data, process Id " + 
                                             processId + " pipe Key " + pipeKey);

                                // The pipe is closed right after the reply is written, so the
                                // harness must read the acknowledgement before the server
                                // disconnects.
                                CloseTestEventsPipe(); 

                                // return to the caller
                                return;
                            }

                        } // if keys found

                    } // if valid msg, keep reading until heartbeatpid message is found

                } // while
            }
            catch (Exception ex)
            {
                // Errors are only logged; the caller gets null outputs and no exception.
                RTCTrace.Msg(TraceLevel.Error, @"Error reading session test connection information " + ex);
            }
        } // end void ReadTestConnectionDataOnPipeStream

        /// <summary>
        /// Safe to call more than once; the null check makes later calls do nothing.
        /// </summary>
        private void CloseTestEventsPipe()
        {
            if (pingEventsPipeServer != null)
            {
                pingEventsPipeServer.Disconnect();
                pingEventsPipeServer.Close();
                pingEventsPipeServer.Dispose();
                pingEventsPipeServer = null;
            }
        } // end void CloseTestEventsPipe

        /// <summary>
        /// Blocks the calling thread in WaitForConnection until a client connects; does nothing if
        /// a server already exists.
        /// </summary>
        private void CreateTestEventsPipe()
        {
            try
            {
                if (pingEventsPipeServer == null)
                {
                    RTCTrace.Msg(TraceLevel.Info, @"WinFormsBrowserTestController.CreateTestEventsPipe: creating a test events pipe");
                    // Allows one server instance, so a second controller creating the same pipe
                    // name fails while this one is open.
                    pingEventsPipeServer = new NamedPipeServerStream(pingEventsPipeName, PipeDirection.InOut, 1);

                    pingEventsPipeServer.WaitForConnection();
                    pingReadWriteStream = new RtcPipeStream(pingEventsPipeServer);
                }
            }

            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, @"WinFormsBrowserTestController.CreateTestEventsPipe: Unable to set up test events pipe channel " + ex);
                RTCTrace.Msg(TraceLevel.Error, @"WinFormsBrowserTestController.CreateTestEventsPipe: Cannot recover from error, exiting ");

                // Any failure here asks the Windows Forms application to exit; the reader loop
                // then throws on the null stream and logs it.
                System.Windows.Forms.Application.Exit();
            }

            return;

        } // end void CreateTestEventsPipe

    } // end class WinFormsBrowserTestController

} // end ns com.ibm.team.process.webui.winform
