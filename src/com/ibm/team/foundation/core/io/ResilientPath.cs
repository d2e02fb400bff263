#region

using System;
using System.Collections;
using System.IO;
using com.ibm.team.RTC.NET.diagnostic;

#endregion

namespace com.ibm.team.foundation.core.io
{

    /// <summary>
    /// Static helpers that normalise paths to the local separator and compare them
    /// case-insensitively; most return null when the path is null, empty or holds invalid path
    /// characters.
    /// </summary>
    public class ResilientPath
    {

        /// <summary>
        /// This method resolves the path into the corresponding platform specific form
        /// </summary>
        /// <param name="path">Path to be resolved</param>
        /// <returns>Returns returns absolute resilient path on success or null if incorrect path format</returns>
        public static string GetResilientPath(string path)
        {
            // Rejects null, empty and invalid-character paths before Trim, so Trim never runs on
            // null.
            if (string.IsNullOrEmpty(path) || !CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.GetResilientPath(): Path with invalid characters found: {0}; returning null", path));
                return null;
            }

            path = path.Trim();

            // A drive root such as "C:\" keeps its trailing separator, because "C:" alone would
            // mean the current directory on that drive.
            if (IsDirectoryRoot(path))
            {
                path = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                return path;
            }
            else
            {
                path = path.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
                // Trims both separator kinds, so "C:/dir//" becomes "C:\dir" on Windows.
                return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
        }

        public static bool CheckInvalidPathChars(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            return (path.IndexOfAny(Path.GetInvalidPathChars()) == -1);
        }

        /// <summary>
        /// This method combines the path1 + path2. Based on the seperators given it returns local representation
        /// </summary>
        /// <param name="path1">repositoryPath with both local and repository seperators</param>
        /// <param name="path2"></param>
        /// <returns>repositoryPath with repository seperators. Returns null on error</returns>

        public static string Combine(string path1, string path2)

        {
            // Both inputs are checked before normalising, since GetResilientPath would return null
            // and Path.Combine would throw on it.
            if (!CheckInvalidPathChars(path1) || !CheckInvalidPathChars(path2))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.Combine(): Invalid path found: {0} {1}; returning null", path1, path2));
                return null;
            }
            path1 = GetResilientPath(path1);
            // A leading separator is stripped from path2, or Path.Combine would treat it as rooted
            // and drop path1.
            path2 = path2.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            path2 = GetResilientPath(path2) ?? string.Empty;
            return Path.Combine(path1, path2);
        }

        /// <summary>
        /// Builds a repository path joined with the alternate separator; "C:\a" and "\b\c" give
        /// "C:/a/b/c" on Windows.
        /// </summary>
        public static string CombineRepositoryPath(string path1, string path2)
        {
            // A root loses its trailing separator here so the join does not produce a doubled
            // separator.
            if (IsDirectoryRoot(path1))
            {
                path1 = path1.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            else
            {
                path1 = GetResilientPath(path1);
            }
            if (path1 != null) path1 = path1.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); //AltSeperator is used in repositorypath
            path2 = path2.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            path2 = path2.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); //AltSeperator is used in repositorypath

            // If path1 came back null, string.Join treats it as empty and the result starts with
            // the separator.
            return string.Join(Path.AltDirectorySeparatorChar.ToString(), path1, path2);
        }

        /// <summary>
        /// GetFileName method also returns the extension of the filename. It also removes trailing directory seperators.
        /// </summary>
        /// <param name="path">Path Name</param>
        /// <returns>Resilient Filename. Or null for incorrect path format</returns>
        public static string GetFileName(string path)
        {
            if (!CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.GetFileName(): Path {0} has invalid characters; returning empty string", path));
                return null;
            }
            path = GetResilientPath(path);
            return Path.GetFileName(path);
        }

        /// <summary>
        /// Gets the name of the file without extension.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>name of the file without extension. Or null for incorrect path format</returns>
        public static string GetFileNameWithoutExtension(string path)
        {
            if (!CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.GetFileNameWithoutExtension(): Path {0} has invalid characters; returning empty string", path));
                return null;
            }
            path = GetResilientPath(path);
            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// This method returns the directory name for the given path
        /// </summary>
        /// <param name="path">path from which to retrieve directory</param>
        /// <returns>DirectoryName. Returns null if path is directory root.</returns>

        public static string GetDirectoryName(string path)
        {
            if (!CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.GetDirectoryName(): Path {0} has invalid characters; returning empty string", path));
                return null;
            }
            path = GetResilientPath(path);
            // GetDirectoryName is only called on a non-empty path; a null or empty resilient path
            // is returned as is.
            if (!string.IsNullOrEmpty(path))
            {
                return Path.GetDirectoryName(path);
            }
            return path;
        }

        /// <summary>
        /// Returns the root directory of the given path.
        /// </summary>
        /// <param name="path">path from which to retrieve the root directory</param>
        /// <returns>The root directory of the path, or string.Empty if the path has invalid characters.</returns>
        public static string GetPathRoot(string path)
        {
            if (!CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.GetPathRoot(): Path {0} has invalid characters; returning empty string", path));
                // Unlike its neighbours this returns string.Empty rather than null for an invalid
                // path.
                return string.Empty;
            }
            return Path.GetPathRoot(path);
        }

        /// <summary>
        /// Overload to handle Paths with Root in some form eg: "/" or "c://" or "//" etc .i.e. just a Directory Seperator
        /// </summary>
        /// <param name="path">path to be checked</param>
        /// <returns>true if Absolute path and false if relative</returns>
        public static bool? IsPathRooted(string path)
        {
            if (!CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.IsPathRooted(): Path {0} has invalid characters; returning null", path));
                return null;
            }
            string root = GetPathRoot(path);
            // A root of just one separator is stripped first, so "/dir" and "\dir" are judged by
            // what follows them.
            if (root == Path.DirectorySeparatorChar.ToString())
            {
                path = path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            return (Path.IsPathRooted(path));
        }

        /// <summary>
        /// This method returns the extension of the given filepath
        /// </summary>
        /// <param name="path">FilePath</param>
        /// <returns> FileExtension</returns>
        public static string GetExtension(string path)
        {
            if (!CheckInvalidPathChars(path))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, string.Format("ResilientPath.GetExtension(): Path {0} has invalid characters; returning empty string", path));
                return null;
            }
            path = GetResilientPath(path);
            return Path.GetExtension(path);
        }

        /// <summary>
        /// Hides object.Equals(object, object) for string arguments; comparison ignores case and
        /// separator kind and trailing separators, so "C:/A/" equals "c:\a".
        /// </summary>
        public static bool Equals(string path1, string path2)
        {
            path1 = GetResilientPath(path1);
            path2 = GetResilientPath(path2);
            path1 = string.IsNullOrEmpty(path1) ? path1 : path1.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            path2 = string.IsNullOrEmpty(path2) ? path2 : path2.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);

            return string.Equals(path1, path2, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// This method returns the relative path of childPath (path1) to parentPath(path2).
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns>The relative path of childPath.</returns>
        public static string GetRelativePath(string path1, string path2)
        {
            // A root loses its trailing separator so the length removed below matches the prefix
            // shared with the child.
            if (IsDirectoryRoot(path2))
            {
                path2 = path2.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }

            // When path1 is not under path2 it is returned unchanged rather than null.
            if (!IsChildOf(path1, path2)) return path1;
            // The result keeps its leading separator: "C:\a\b" under "C:\a" gives "\b".
            return path1.Remove(0, path2.Length);
        }

        /// <summary>
        /// This method checks if the path1 lies inside the path2
        /// </summary>
        /// <param name="childPath"></param>
        /// <param name="parentPath"></param>
        /// <returns>true if path1 is contained inside path2 or if path1 is path2 itself</returns>
        public static bool IsSameOrChildOf(string childPath, string parentPath)
        {
            // Equals runs first so a path counts as inside itself, which IsChildOf alone rejects.
            return Equals(childPath, parentPath) || IsChildOf(childPath, parentPath);
        }

        /// <summary>
        /// This method checks if the path1 lies inside the path2
        /// </summary>
        /// <param name="childPath"></param>
        /// <param name="parentPath"></param>
        /// <returns>true if path1 is contained inside path2</returns>
        public static bool IsChildOf(string childPath, string parentPath)
        {
            childPath = GetResilientPath((childPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
            parentPath = GetResilientPath((parentPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
            // Segment-wise comparison keeps "C:\ab" from counting as a child of "C:\a", which a
            // plain prefix test would allow.
            string[] childPathArr = childPath.Split(Path.DirectorySeparatorChar);
            string[] parentPathArr = parentPath.Split(Path.DirectorySeparatorChar);

            int parentLength = parentPathArr.Length;
            //The parent path can be a root path in which case the split would return us n+1 data which would break the check below.Hence we decrement the parentlength
            if (IsDirectoryRoot(parentPath))
            {
                parentLength--;
            }
            // A child must have more segments than the parent; equal paths are not children.
            if (childPathArr.Length <= parentLength) return false;
            for (int i = 0; i < parentLength; i++)
            {
                if (!childPathArr[i].Equals(parentPathArr[i], StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        // This method checks if the path1 lies inside the path2 one level down
        public static bool IsDirectChildOf(string childPath, string parentPath)
        {
            childPath = GetResilientPath((childPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
            parentPath = GetResilientPath((parentPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar)));
            string[] childPathArr = childPath.Split(Path.DirectorySeparatorChar);
            string[] parentPathArr = parentPath.Split(Path.DirectorySeparatorChar);

            int parentLength = parentPathArr.Length;
            //The parent path can be a root path in which case the split would return us n+1 data which would break the check below.Hence we decrement the parentlength
            if (IsDirectoryRoot(parentPath))
            {
                parentLength--;
            }
            // A direct child has exactly one more segment: "C:\a\b" is a direct child of "C:\a",
            // "C:\a\b\c" is not.
            if (childPathArr.Length != parentLength + 1) return false;
            for (int i = 0; i < parentLength; i++)
            {
                if (!childPathArr[i].Equals(parentPathArr[i], StringComparison.OrdinalIgnoreCase)) return false;
            }
            return true;
        }

        /// <summary>
        /// This method checks the hierarchy relation of paths
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        /// <returns>true if paths are connected to each other in some form else returns false</returns>
        public static bool IsParentChildRelationship(string path1, string path2)
        {
            // Null on either side means no relationship rather than an exception.
            if (path1 == null || path2 == null) return false;
            path1 = GetResilientPath(path1);
            path2 = GetResilientPath(path2);
            // The longer path is tested as the possible child, so argument order does not matter.
            if (path1.Length > path2.Length)
            {
                return IsSameOrChildOf(path1, path2);
            }
            else return IsSameOrChildOf(path2, path1);
        }

        /// <summary>
        /// This method checks if the given path(File or Directory) exists
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool Exists(string path)
        {
            return (File.Exists(path) || Directory.Exists(path));
        }

        /// <summary>
        /// Any failure of Path.GetFullPath yields the input unchanged instead of an exception.
        /// </summary>
        public static string GetFullPath(string path)
        {
            try
            {
                return Path.GetFullPath(path);
            }
            catch
            {
                return path;
            }
        }

        /// <summary>
        /// Verified if a given path is a non-empty path without invalid characters
        /// </summary>
        /// <param name="path">The path to validate</param>
        /// <returns>true for valid path or false</returns>
        public static bool ValidateRepositoryPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.Trim() == string.Empty)
            {
                return false;
            }
            if (path.Trim().IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Verified if a given path is valid absolute path of a file or folder
        /// </summary>
        /// <param name="path">The path to validate</param>
        /// <returns>true for valid absolute path or false</returns>
        public static bool ValidatePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.Trim() == string.Empty)
            {
                return false;
            }
            if (path.Trim().IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            string s;
            try
            {
                s = Path.GetPathRoot(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
            // Requires a root, so relative paths such as "dir\file" fail this check.
            if (s.Trim() == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verified if a given path is valid absolute path of a directory
        /// </summary>
        /// <param name="path">The path to validate</param>
        /// <returns>true for valid absolute path or false</returns>
        public static bool ValidateDirectoryPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.Trim() == string.Empty)
            {
                return false;
            }
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            string s;
            try
            {
                // Called only for the ArgumentException it throws on a malformed path; its result
                // is not used.
                Path.GetPathRoot(path);
                s = Path.GetDirectoryName(path);
            }
            catch (ArgumentException)
            {
                return false;
            }

            if (s != null && s.Trim() == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Verified if a given path is valid absolute path of a file
        /// </summary>
        /// <param name="path">The path to validate</param>
        /// <returns>true for valid absolute path or false</returns>
        public static bool ValidateFilePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.Trim() == string.Empty)
            {
                return false;
            }
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }
            string s;
            try
            {
                // Called only for the ArgumentException it throws on a malformed path; its result
                // is not used.
                Path.GetPathRoot(path);
                s = Path.GetFileName(path);
            }
            catch (ArgumentException)
            {
                return false;
            }
            if (s.Trim() == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <exception cref="ArgumentException">Detected an invalid path</exception>
        /// <exception cref="ArgumentNullException"><i>path</i> is null</exception>
        public static bool Contains(System.Collections.Generic.IList<string> paths, string path)
        {
            return Contains(paths as IList, path);
        }


        /// <exception cref="ArgumentException">Detected an invalid path</exception>
        /// <exception cref="ArgumentNullException"><i>path</i> is null</exception>
        public static bool Contains(IList paths, string path)
        {
            return Contains(paths, path, false);
        }

        /// <exception cref="ArgumentException">Detected an invalid path</exception>
        /// <exception cref="ArgumentNullException"><i>path</i> is null</exception>
        public static bool Contains(System.Collections.Generic.IList<string> paths, string path, bool recurse)
        {
            return Contains(paths as IList, path, recurse);
        }

        /// <exception cref="ArgumentException">Detected an invalid path</exception>
        /// <exception cref="ArgumentNullException"><i>path</i> is null</exception>
        public static bool Contains(IList paths, string path, bool recurse)
        {
            // Every element must be a string, otherwise the foreach cast throws.
            foreach (string curPath in paths)
            {
                if (Equals(curPath, path))
                {
                    return true;
                }
                else if (recurse && IsChildOf(path, curPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        ///Used to Determine whether given path is root path of Directory .i.e is of the format "C:\" or "/" 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsDirectoryRoot(string path)
        {
            // Both separators are checked after the volume separator, so "C:\" and "C:/" both
            // count as roots.
            string linuxroot = Path.VolumeSeparatorChar.ToString() + Path.DirectorySeparatorChar.ToString();
            string windowsroot = Path.VolumeSeparatorChar.ToString() + Path.AltDirectorySeparatorChar.ToString();
            if (path.EndsWith(linuxroot) || path.EndsWith(windowsroot))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, path + " is a root");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Whether the path is a directory
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsDirectory(string path)
        {
            if (System.IO.Directory.Exists(ResilientPath.GetResilientPath(path)))
            { return true; }
            else
                return false;
        }
        /// <summary>
        /// Whether the path is a file.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool IsFile(string path)
        {
            if (System.IO.File.Exists(ResilientPath.GetResilientPath(path)))
            { return true; }
            else
                return false;
        }
    }
    /// <summary>
    /// Equality and hashing must agree with ResilientPath.Equals; hashing the lower-cased
    /// normalised path keeps case-only differences in one bucket.
    /// </summary>
    public class ResilientPathComparer : IEqualityComparer
    {
        bool IEqualityComparer.Equals(object x, object y)
        {
            return ResilientPath.Equals(x.ToString(), y.ToString());
        }

        public int GetHashCode(object obj)
        {
            // The hash does not map alternate separators the way Equals does.
            return (ResilientPath.GetResilientPath(obj.ToString())).ToLower().GetHashCode();
        }
    }
}
