using System;
using System.IO.Pipes;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Text;

namespace com.ibm.team.foundation.core.ipc
{
    /// <summary>
    /// Each message is a 2-byte big-endian length followed by that many UTF-16LE bytes. The limit
    /// is 65535 bytes.
    /// </summary>
    public class RtcPipeStream
    {
        private PipeStream ioStream;
        private UnicodeEncoding streamEncoding;

        // Lock used to prevent concurrent writes into data structures
        private readonly object lockInstance = new object();

        public RtcPipeStream(PipeStream ioStream)
        {
            this.ioStream = ioStream;
            streamEncoding = new UnicodeEncoding();
        }

        public bool IsConnected()
        {
            return ioStream.IsConnected;
        }

        /// <summary>
        /// Read a byte array from the pipe
        /// </summary>
        /// <returns>A byte array formatted as a string contained in the next available segment in the pipe</returns>
        public string ReadString()
        {
            try
            {
                lock (lockInstance) /* "lockInstance" can be any object that is not shared elsewhere */ 
                {
                    int len = 0;

                    // ReadByte returns -1 at end of stream, so a closed pipe gives a negative
                    // length and new byte[] throws.
                    len = ioStream.ReadByte() * 256;
                    len += ioStream.ReadByte();
                    byte[] inBuffer = new byte[len];
                    int offset = 0;
                    while (offset < len)
                    {
                        int read = ioStream.Read(inBuffer, offset, len - offset);
                        if (read <= 0)
                        {
                            // When the pipe ends early, the rest of the buffer stays zero and is
                            // decoded as NUL characters.
                            break;
                        }
                        offset += read;
                    }

                    return streamEncoding.GetString(inBuffer);
                }
            }
            catch (Exception eReading)
            { // Read could fail if we are no longer connected to the pipe
                RTCTrace.Msg(TraceLevel.Error, "RtcPipeStream: Error reading string " + eReading); //$NON-NLS-1$
                // Writing "throw eReading" resets the stack trace to this line.
                throw eReading;
            }
        }

        /// <summary>
        /// Write a string to the pipe
        /// </summary>
        /// <param name="outString">The string to write to the pipe</param>
        public int WriteString(string outString)
        {
            try
            {
                lock (lockInstance)
                {
                    byte[] outBuffer = streamEncoding.GetBytes(outString);
                    int len = outBuffer.Length;
                    if (len > UInt16.MaxValue)
                    {
                        // Longer strings are cut to 65534 bytes, an even count, so no UTF-16
                        // code unit is split.
                        len = UInt16.MaxValue & ~1;
                    }
                    ioStream.WriteByte((byte)(len / 256));
                    ioStream.WriteByte((byte)(len & 255));
                    ioStream.Write(outBuffer, 0, len);
                    ioStream.Flush();

                    // Returns the uncut length plus 2, which can exceed the bytes actually
                    // written.
                    return outBuffer.Length + 2;
                }
            }
            catch (Exception eWriting)
            { // Write could fail if we are no longer connected to the pipe
                RTCTrace.Msg(TraceLevel.Error, "OutOfProcessWebBrowserControl: Error writing string " + eWriting); //$NON-NLS-1$
                throw eWriting;
            }
        }
    }
}
