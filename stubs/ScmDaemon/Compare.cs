// Stand-in daemon: the compare service (ICompareRestClient, written from 013 OpenCompareEditor), a
// stand-in for the daemon's compare window. Of its requests it keeps ShowFileItemCompare (two
// states of a file in the repository, as Change Summary's compare sends them): the content of each
// state is read from the login's server (its content service) and written to a file in a new temp
// folder, named after the path hint and label suffix of its side (before/ and after/ below it).
// Where an external tool is given (the client's command line: the quoted executable, then the
// arguments with ${file1Path}, ${file2Path}, ${file1Title} and ${file2Title} in them) and its
// policy takes the file (always; inclusive: the file name matches one of the patterns; exclusive:
// none), the tool is started on the two files and not waited for; without one (the daemon's own
// compare window, not rebuilt here) nothing is opened. It answers the compare properties it was
// sent, which the client keeps.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ScmDaemon
{
    public static partial class Program
    {
        static string ShowFileItemCompare(Dictionary<string, List<string>> p)
        {
            string repo = One(p, "repositoryUrl"), item = One(p, "itemId"), folder = Path.Combine(Path.GetTempPath(), "scm-compare" + NewId());
            var files = new List<string>();
            var titles = new List<string>();
            string name = null;
            foreach (string side in new[] { "before", "after" })
            {
                string state = One(p, side + "StateId"), hint = One(p, side + "PathHint") ?? item, suffix = One(p, side + "LabelSuffix") ?? "";
                // a side without a state (an added or deleted file) is empty
                string content = state == null ? "" : ServerContent64(repo, item, item, state)
                    ?? throw new Exception("The content of " + item + " at " + state + " can't be read at " + repo);
                name = hint.Split('/', '\\').Last();
                files.Add(Path.Combine(folder, side, Path.GetFileNameWithoutExtension(name) + suffix + Path.GetExtension(name)));
                titles.Add(hint + suffix);
                Write64(files.Last(), content);
            }
            var tool = Objects(p, "externalTool").FirstOrDefault();
            string command = Str(tool, "externalTool"), policy = Str(tool, "policy");
            bool matches = (Str(tool, "filePatterns") ?? "").Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(f => Regex.IsMatch(name, "^" + Regex.Escape(f).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase));
            if (!string.IsNullOrEmpty(command) && (policy == "inclusive" ? matches : policy != "exclusive" || !matches))
            {
                int end = command.StartsWith("\"") ? command.IndexOf('"', 1) : command.IndexOf(' ');
                if (end < 0) end = command.Length;
                string exe = command.Substring(0, end).Trim('"'), arguments = end < command.Length ? command.Substring(end + 1).Trim() : "";
                arguments = arguments.Replace("${file1Path}", files[0]).Replace("${file2Path}", files[1]).Replace("${file1Title}", titles[0]).Replace("${file2Title}", titles[1]);
                using (Process.Start(new ProcessStartInfo(exe, arguments) { UseShellExecute = false })) { }
            }
            return One(p, "compareProperties");
        }
    }
}
