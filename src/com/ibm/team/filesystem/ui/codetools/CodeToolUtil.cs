namespace com.ibm.team.filesystem.ui.codetools
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Xml;

    using com.ibm.team.foundation.core.data;
    using com.ibm.team.RTC.NET.diagnostic;

    /// <summary>
    /// Utility class for SCM client to run analysis and value judgment tools.
    /// </summary>
    internal class CodeToolUtil
    {
        /// <summary>
        /// Placeholder swapped in for double quotes inside an attribute value so the value can sit
        /// in XML without ending the attribute early; ReplaceInternalQuote turns it back.
        /// </summary>
        private const string INTERNAL_QUOTE = "__q_o_e__";

        #region Internal methods

        /// <summary>
        /// Preprocesses the XML.
        /// </summary>
        /// <param name="xmlText">The XML text.</param>
        /// <param name="startingString">The starting string.</param>
        /// <param name="endingString">The ending string.</param>
        /// <returns>returns the xml text after processing</returns>
        internal static string PreProcessArgumentXml(string xmlText, string startingString, string endingString)
        {
            // Any failure, such as an empty span after trimming, leaves the input returned
            // unchanged.
            try
            {
                if (!string.IsNullOrEmpty(xmlText))
                {
                    int index1 = xmlText.IndexOf(startingString);
                    int index2 = xmlText.IndexOf(endingString);

                    // Both markers must be present and at least one character must lie between the
                    // end of the start marker and the ending marker, otherwise nothing is changed.
                    if (index1 != -1 && index2 != -1 && index2 > index1 + startingString.Length)
                    {
                        index1 += startingString.Length;

                        // The span runs from just after the start marker up to the ending marker,
                        // so it covers the value text plus the closing quote and whatever
                        // separates it from the next attribute.
                        string replaceText = xmlText.Substring(index1, index2 - index1);

                        replaceText = replaceText.Trim();

                        // removing the trailing "/"
                        replaceText = replaceText.Substring(0, replaceText.Length - 1);

                        string changedText = replaceText.Replace("\"", INTERNAL_QUOTE);

                        // Replaces every occurrence of the span in the whole text, not only the
                        // one between the markers.
                        xmlText = xmlText.Replace(replaceText, changedText);
                    }
                }
            }
            catch (Exception)
            {
            }

            return xmlText;
        }

        /// <summary>
        /// Replaces the internal quote by actual escaped quote.
        /// </summary>
        /// <param name="text">The text in which the replacement need to be done.</param>
        /// <returns>The string having replaced text</returns>
        internal static string ReplaceInternalQuote(string text)
        {
            return text.Replace(INTERNAL_QUOTE, "\"");
        }

        /// <summary>
        /// Gets the value from env variable.
        /// </summary>
        /// <param name="envVar">The env var.</param>
        /// <returns>the extracted environment variable from the env</returns>
        internal static string GetValueFromEnvVar(string envVar)
        {
            // Strips the leading "${" and trailing "}", so "${TOOL_HOME}" reads the variable
            // TOOL_HOME. Input shorter than three characters throws.
            envVar = envVar.Substring(2, envVar.Length - 3);

            return Environment.GetEnvironmentVariable(envVar);
        }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <param name="argumentKey">The argument key.</param>
        /// <returns>the arguments generated</returns>
        internal static string GetArguments(string argumentKey)
        {
            string argumentValue = null;

            if (!string.IsNullOrEmpty(argumentKey))
            {
                // Only a value wrapped entirely in "${...}" is read from the environment; anything
                // else is taken literally.
                if (argumentKey.StartsWith("${") && argumentKey.EndsWith("}"))
                {
                    argumentValue = GetValueFromEnvVar(argumentKey);
                }
            }

            // If the variable is unset, the original key is kept (with placeholders restored)
            // instead of returning null. A null key throws here.
            return argumentValue ?? ReplaceInternalQuote(argumentKey);
        }

        /// <summary>
        /// Gets the tool home path.
        /// </summary>
        /// <param name="toolHomeVar">The tool home var.</param>
        /// <param name="toolCommand">The tool command.</param>
        /// <returns>the combined tool home path and command</returns>
        internal static string GetToolHomePath(string toolHomeVar, string toolCommand)
        {
            string toolHome = null;

            // Unlike GetArguments, an unset variable yields null and makes the whole path null.
            if (!string.IsNullOrEmpty(toolHomeVar) && toolHomeVar.StartsWith("${") && toolHomeVar.EndsWith("}"))
            {
                toolHome = GetValueFromEnvVar(toolHomeVar);
            }
            else
            {
                toolHome = toolHomeVar;
            }

            if (toolHome == null)
            {
                // Above Parsing Failed
                return null;
            }

            return Path.Combine(toolHome, toolCommand);
        }

        /// <summary>
        /// Checks if the project build is required.
        /// </summary>
        /// <param name="prjOutFilePath">The PRJ out file path.</param>
        /// <param name="lastModified">The last modified.</param>
        /// <returns>true if the project is to be build</returns>
        internal static bool IfProjectBuildRequired(string prjOutFilePath, long lastModified)
        {
            if (File.Exists(prjOutFilePath))
            {
                // True when the output file is older than lastModified, both compared in UTC
                // ticks. A missing output file always needs a build.
                return File.GetLastWriteTimeUtc(prjOutFilePath).Ticks < lastModified;
            }

            return true;
        }

        /// <summary>
        /// Determines whether it is a valid file or not.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><code>true</code> if valid, <code>false</code> otherwise.</returns>
        internal static bool IsValidFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    // Only regular files count; a directory path or any error while reading
                    // attributes gives false.
                    return (File.GetAttributes(filePath) & FileAttributes.Directory) != FileAttributes.Directory;
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Determines whether analysis is required or not.
        /// </summary>
        /// <param name="prjOutFile">The PRJ out file.</param>
        /// <param name="successfulRuns">The successful runs.</param>
        /// <param name="key">The key.</param>
        /// <returns><code>true</code> if Analysis is required <code>false</code> otherwise</returns>
        internal static bool IfAnalysisRequired(string prjOutFile, IDictionary<string, long> successfulRuns, string key)
        {
            if (File.Exists(prjOutFile))
            {
                // A missing key gives -1, so an existing output file always needs analysis until a
                // run is recorded.
                return File.GetLastWriteTimeUtc(prjOutFile).Ticks > GetLastRun(successfulRuns, key);
            }

            // Output File per project does not exist
            return true;
        }

        /// <summary>
        /// Adds the a project's output file has been updated.
        /// </summary>
        /// <param name="prjOutFile">The project out file.</param>
        /// <param name="successfulRuns">The successful runs.</param>
        /// <param name="key">The key.</param>
        internal static void AddSuccessRun(string prjOutFile, IDictionary<string, long> successfulRuns, string key)
        {
            if (successfulRuns != null)
            {
                // Locks on the dictionary itself; GetLastRun locks on the same object, so readers
                // and writers stay consistent.
                lock (successfulRuns)
                {
                    if (successfulRuns.ContainsKey(key))
                    {
                        successfulRuns.Remove(key);
                    }

                    // Records the output file's write time, not the current time, so a later
                    // rebuild of that file triggers analysis again.
                    successfulRuns[key] = File.GetLastWriteTimeUtc(prjOutFile).Ticks;
                }
            }
        }

        /// <summary>
        /// Gets the last run.
        /// </summary>
        /// <param name="successfulRuns">The successful runs.</param>
        /// <param name="key">The key.</param>
        /// <returns>the last run time</returns>
        private static long GetLastRun(IDictionary<string, long> successfulRuns, string key)
        {
            long lastRun = -1;
            if (successfulRuns != null)
            {
                lock (successfulRuns)
                {
                    // TryGetValue sets lastRun to 0 when the key is absent, overwriting the -1
                    // default.
                    successfulRuns.TryGetValue(key, out lastRun);
                }
            }

            return lastRun;
        }

        /// <summary>
        /// Gets the path of the project output file.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>the combined path of the file name and output file path</returns>
        internal static string GetProjectOutputFilePath(ProjectInfo project)
        {
            return Path.Combine(project.FullPath, project.OutFileName);
        }

        /// <summary>
        /// Gets the name of the advice problem.
        /// </summary>
        /// <param name="xmlData">Xml data from which to get the action.</param>
        /// <returns>The action id.</returns>
        internal static string GetAdviceProblemId(string xmlData)
        {
            if (!string.IsNullOrEmpty(xmlData))
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = xmlData;

                // Returns the name of the first top-level element, which is the root element.
                foreach (XmlNode node in xmldoc.ChildNodes)
                {
                    XmlElement element = node as XmlElement;

                    if (element != null)
                    {
                        if (!string.IsNullOrEmpty(element.Name))
                        {
                            return element.Name;
                        }
                    }
                }
            }

            // Empty string for null or empty input; malformed XML throws from the assignment
            // above.
            return string.Empty;
        }

        /// <summary>
        /// Gets the action data.
        /// </summary>
        /// <param name="xmlData">Xml data.</param>
        /// <returns>Dictionary of action data.</returns>
        internal static IDictionary<string, string> GetActionData(string xmlData)
        {
            IDictionary<string, string> actionData = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(xmlData))
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.InnerXml = xmlData;

                foreach (XmlNode node in xmldoc.ChildNodes)
                {
                    XmlElement element = node as XmlElement;

                    if (element?.Attributes != null)
                    {
                        foreach (XmlNode attributeNode in element.Attributes)
                        {
                            XmlAttribute dataAttribute = attributeNode as XmlAttribute;
                            if (dataAttribute != null)
                            {
                                string attributeName = dataAttribute.Name;
                                string attributeValue = dataAttribute.Value;

                                // Only attributes of the root element are collected; the first
                                // value of a name wins.
                                if (!actionData.ContainsKey(attributeName))
                                {
                                    actionData[attributeName] = attributeValue;
                                }
                            }
                        }
                    }
                }
            }

            return actionData;
        }
        #endregion

        /// <summary>
        /// Class to capture the output buffer of a process
        /// </summary>
        internal class OutputBuffer
        {
            private readonly StringBuilder processOutput = new StringBuilder();
            private int numLines;

            /// <summary>
            /// Method to read the output data and append to a buffer
            /// </summary>
            /// <param name="sendingProcess">The sending process.</param>
            /// <param name="outLine">The out line.</param>
            [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#")]
            public void ReadHandler(object sendingProcess, DataReceivedEventArgs outLine)
            {
                // Null data marks end of stream, and empty lines are skipped too, so blank lines
                // never reach the buffer.
                if (!string.IsNullOrEmpty(outLine.Data))
                {
                    // Add the text to the string builder.
                    lock (this)
                    {
                        // The handler runs on the process's reader thread, so appends and reads of
                        // Buffer share this lock.
                        this.processOutput.Append(outLine.Data).Append(Environment.NewLine);
                        this.numLines++;

                        // Let waiting threads know that a line is available.
                        Monitor.PulseAll(this);
                    }
                }
            }

            /// <summary>
            /// Gets the buffer
            /// </summary>
            /// <value>The buffer.</value>
            public string Buffer
            {
                get
                {
                    lock (this)
                    {
                        return this.processOutput.ToString();
                    }
                }
            }
        }
    }
}
