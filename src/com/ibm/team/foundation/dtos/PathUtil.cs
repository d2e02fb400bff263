/*
 * Static path helpers: getting file names from slash-separated workspace paths or PathDTO segment
 * arrays, rebuilding a resource path from segments, creating a fresh temporary directory, matching
 * an absolute-path pattern, and testing whether a file can be opened exclusively. The methods
 * share no state and can be called in any order.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.foundation.dtos
{
    public static class PathUtil
    {
        public static string GetFileNameFromWorkspacePath(string path)
        {
            // path = /folder<space>with<space>space/file.exe
            int last = path.LastIndexOf('/');
            // A path with no '/' is rejected; for "/folder with space/file.exe" the last '/' is at
            // index 18, so the result is "file.exe". A trailing '/' gives an empty string.
            if (last == -1)
            {
                throw new ArgumentException(string.Format("Not a workspace path: {0}", path));
            }
            return path.Substring(last + 1);
        }

        public static string GetFileNameFromPath(PathDTO pathDTO)
        {
            System.String[] segments = pathDTO.Segments;
            // Only an empty segment array is rejected here; otherwise the last segment is taken as
            // the file name.
            if (segments.Length > 0)
            {
                return segments[segments.Length-1];
            }
            else
            {
                throw new ArgumentException("Path does not contain any segments");
            }
        }

        public static String GetResourcePath(PathDTO pathDTO)
        {
            // Null or empty segments give an empty string, not "/".
            if (pathDTO.Segments == null || pathDTO.Segments.Length == 0)
                return String.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (String segment in pathDTO.Segments)
            {
                // Each segment is prefixed with '/', so ["a","b"] becomes "/a/b" with no trailing
                // separator.
                sb.Append(Path.AltDirectorySeparatorChar).Append(segment);
            }
            return sb.ToString();
        }

        public static String GetTemporaryDirectory() 
        {
            String tempPath = Path.Combine(Path.GetTempPath(), ".jazzcfa" + DateTime.Now.Ticks);
            int i = 0;
            String path = tempPath;
            // If a directory or file already has the name, the digits 0, 1, 2 and so on are
            // appended to the base until a free name is found.
            while (Directory.Exists(path) || File.Exists(path))
            {
                path = tempPath + i.ToString();
                ++i;
            }
            Directory.CreateDirectory(path);
            return path;
        }

        public static void CreateDirectory(DirectoryInfo info)
        {
            Directory.CreateDirectory(info.FullName);
        }

        public static bool IsValidAbsolutePath(string path)
        {
            // A drive letter or a leading backslash must be followed by a lone backslash or by
            // backslash-led segments. "C:\" and "C:\dir\a.txt" match, while "C:", "C:\dir\" and
            // forward-slash paths do not.
            Regex absolutePathPattern = new Regex(@"^(([a-zA-Z]\:)|(\\))(\\{1}|((\\{1})[^\\]([^/:*?<>""|]*))+)$");
            return absolutePathPattern.IsMatch(path);
        }

        public static bool IsFileLocked(string path)
        {
            // A missing file counts as not locked. FileShare.None makes the open fail while
            // another handle is open, and any exception at all is reported as locked.
            if (!File.Exists(path)) return false;
            try
            {
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    // File is OK, not locked. Just open it and close it.
                }
            }
            catch
            {
                return true;
            }
            return false;
        }

        public static string GetFileNameFromPath(string path)
        {
            // Unlike the PathDTO overload, this never throws for a missing file name; a path
            // ending in a separator yields an empty string.
            return Path.GetFileName(path);
        }
    }
}
