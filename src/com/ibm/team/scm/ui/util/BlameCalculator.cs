using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Carries the repository's per-line blame (one change set id per line of the repository
    /// version) over to the local copy of the file: each local line that is also a line of the
    /// repository version (longest common subsequence of lines, compared exactly) keeps that line's
    /// id; a line changed or added locally belongs to no change set yet and gets String.Empty.
    /// </summary>
    public class BlameCalculator
    {
        /// <param name="contentBefore">the local file's text</param>
        /// <param name="contentAfter">the repository version's text</param>
        /// <param name="changeSetIds">one id per line of the repository version</param>
        /// <returns>one id per line of the local file</returns>
        public String[] processChange(String contentBefore, String contentAfter, String[] changeSetIds)
        {
            string[] local = SplitLines(contentBefore);
            string[] remote = SplitLines(contentAfter);
            string[] result = new string[local.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = String.Empty;
            }

            // Lines equal at the start and at the end are matched first; the rest by LCS.
            int start = 0;
            while (start < local.Length && start < remote.Length && local[start] == remote[start])
            {
                result[start] = IdAt(changeSetIds, start);
                start++;
            }
            int localEnd = local.Length;
            int remoteEnd = remote.Length;
            while (localEnd > start && remoteEnd > start && local[localEnd - 1] == remote[remoteEnd - 1])
            {
                localEnd--;
                remoteEnd--;
                result[localEnd] = IdAt(changeSetIds, remoteEnd);
            }

            int n = localEnd - start;
            int m = remoteEnd - start;
            int[,] lcs = new int[n + 1, m + 1];
            for (int i = n - 1; i >= 0; i--)
            {
                for (int j = m - 1; j >= 0; j--)
                {
                    lcs[i, j] = local[start + i] == remote[start + j]
                        ? lcs[i + 1, j + 1] + 1
                        : Math.Max(lcs[i + 1, j], lcs[i, j + 1]);
                }
            }
            int a = 0, b = 0;
            while (a < n && b < m)
            {
                if (local[start + a] == remote[start + b])
                {
                    result[start + a] = IdAt(changeSetIds, start + b);
                    a++;
                    b++;
                }
                else if (lcs[a + 1, b] >= lcs[a, b + 1])
                {
                    a++;
                }
                else
                {
                    b++;
                }
            }
            return result;
        }

        private static string IdAt(String[] ids, int index)
        {
            return ids != null && index < ids.Length ? ids[index] : null;
        }

        /// <summary>Lines as File.ReadAllLines gives them (\r\n, \n or \r; no entry after a final break).</summary>
        private static string[] SplitLines(string content)
        {
            List<string> lines = new List<string>();
            if (string.IsNullOrEmpty(content))
            {
                return lines.ToArray();
            }
            int begin = 0;
            for (int i = 0; i < content.Length; i++)
            {
                char c = content[i];
                if (c == '\r' || c == '\n')
                {
                    lines.Add(content.Substring(begin, i - begin));
                    if (c == '\r' && i + 1 < content.Length && content[i + 1] == '\n')
                    {
                        i++;
                    }
                    begin = i + 1;
                }
            }
            if (begin < content.Length)
            {
                lines.Add(content.Substring(begin));
            }
            return lines.ToArray();
        }
    }
}
