/*
 * Holds the localhost base URI and the key needed to reach a filesystem daemon, and builds one
 * from three sources: a binary lock file in a workspace's metadata folder, normal command output
 * with "Port:" and "Key:" lines, or error output listing a port and a 32-character key. Each
 * factory returns null when it can't find both a port and a key. Equality and hashing compare both
 * URI and key.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.service.fsdaemon
{
    public class FSDaemonConnectionInfo
    {
        public readonly string BaseURI;
        public readonly string Key;

        public FSDaemonConnectionInfo(string port, string key)
        {
            BaseURI = "http://localhost:" + port + "/";
            Key = key;
        }

        public bool Equals(FSDaemonConnectionInfo obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            return object.Equals(obj.BaseURI, BaseURI) && object.Equals(obj.Key, Key);
        }

        public override bool Equals(System.Object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check keeps a subclass instance from comparing equal, so Equals stays
            // symmetric.
            if (obj.GetType() != typeof(FSDaemonConnectionInfo)) return false;
            return Equals((FSDaemonConnectionInfo)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 before the XOR means swapping the URI and key hashes gives a
            // different result.
            return BaseURI.GetHashCode() * 397 ^ Key.GetHashCode();
        }

        public override string ToString()
        {
            return "URI: " + BaseURI + ", Key: " + Key;
        }

        public static FSDaemonConnectionInfo CreateFromLockFile(string clientWorkspacePath)
        {
            // read the ports and keys from the expected lock location
            string lockPath = clientWorkspacePath + "/.metadata/.jazzwhere";
            string port;
            string key;
            if (!System.IO.File.Exists(lockPath)) {
                return null;
            }

            // The file is opened with FileMode.Open, so a file deleted after the Exists check
            // makes File.Open throw; the outer try block then returns null.
            try {
            // FileShare.ReadWrite allows reading while another process still holds the file open
            // for writing.
            using (BinaryReader r = new BinaryReader(File.Open(lockPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) {
                try {
                    int p = 0;
                    StringBuilder keyBuilder = new StringBuilder();

                    // port key is 4 bytes
                    for (int i = 0; i < 4; i++) {
                        byte c = r.ReadByte();
                        // The port is stored big-endian: the bytes 00 00 13 88 give ((0x13 << 8) +
                        // 0x88) = 5000.
                        p = (p << 8) + c;
                    }
                    port = System.Convert.ToString(p);

                    // followed by a 16 byte key
                    for (int i = 0; i < 16; i++) {
                        // Each byte becomes two uppercase hex digits, giving a 32-character key. A
                        // file shorter than 20 bytes makes ReadByte throw EndOfStreamException, an
                        // IOException, so null is returned.
                        keyBuilder.Append(string.Format("{0:X2}", r.ReadByte()));
                    }

                    key = keyBuilder.ToString();
                    FSDaemonConnectionInfo d = new FSDaemonConnectionInfo(port, key);
                    return d;

                } catch (System.IO.IOException) {
                    return null;
                }
            }
            } catch (System.IO.IOException) {
                return null;
            }
        }

        public static FSDaemonConnectionInfo CreateFromCommandOutput(string output)
        {
            string[] cmdLines = GetLinedOutput(output);
            string port = null, key = null;
            int lineCount = 0;
            foreach (string cmdLine in cmdLines)
            {
                lineCount++;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    string.Format("FSDaemonConnectionInfo: Command Line {0} from FSDaemon", lineCount));
                // When there are several matching lines, the last "Port:" or "Key:" line wins.
                if (cmdLine.StartsWith("Port:"))
                {
                    port = cmdLine.Substring("Port:".Length).Trim();
                }
                else if (cmdLine.StartsWith("Key:"))
                {
                    key = cmdLine.Substring("Key:".Length).Trim();
                }
            }
            if (port != null && key != null)
            {
                return new FSDaemonConnectionInfo(port, key);
            }
            return null;
        }

        public static FSDaemonConnectionInfo CreateFromErrorOutput(string output)
        {
            string[] cmdLines = GetLinedOutput(output);
            string port = null, key = null;
            int lineCount = 0;
            foreach (string cmdLine in cmdLines)
            {
                lineCount++;
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    string.Format("FSDaemonConnectionInfo: Error Line {0} from FSDaemon {1}", lineCount, cmdLine));
                // A matching line starts with whitespace, then digits, one space, 32 uppercase
                // letters or digits, a space and a colon. For "  5000 <32 chars> : path", trimming
                // and splitting on space or tab gives port "5000" and the 32-character key. The
                // break makes the first match win.
                Regex regexp = new Regex("^\\s+\\d+ [A-Z0-9]{32} :");
                if (regexp.Matches(cmdLine).Count > 0)
                {
                    char[] chars = { ' ', '\t' };
                    string[] daemonConnection = cmdLine.Trim().Split(chars);
                    port = daemonConnection[0];
                    key = daemonConnection[1];
                    break;
                }
            }

            if (port != null && key != null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning,
                    string.Format("Connecting to an existing daemon with port {0}", port));
                return new FSDaemonConnectionInfo(port, key);
            }
            return null;
        }

        private static string[] GetLinedOutput(string output)
        {
            // "\r\n" and "\n\r" come before the single characters, so each pair counts as one
            // break, and RemoveEmptyEntries drops blank lines.
            string[] separators = { "\r\n", "\n\r", "\n", "\r" };
            return output.Split(separators, StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
