/*
 * Reads the Visual Studio Error List through the DTE automation object and turns its high-level
 * error items into per-file message records, distinct project or file path lists, or a text
 * summary of the items the user has selected. Each scanning method fetches the global DTE,
 * switches the Error List filters to errors only through ErrorListDisplayState, walks the 1-based
 * ErrorItems collection and then restores the filters, so SetErrorState and RestoreState are used
 * as a pair around each scan. The captured filter settings live in static fields shared by all
 * callers. Exceptions are traced as warnings and the methods return an empty result or false
 * instead of throwing.
 */
using EnvDTE;
using EnvDTE80;
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.IO;

namespace com.ibm.team.foundation.core.utils
{

    /// <summary>
    /// Utility class for retrieving Error List messages from Visual Studio. Note that 
    /// these functions will fail if Error List Messages collection is changed before or
    /// while this function is processing the Error List as no locking mechanism is built.
    /// 
    /// Since this is simply a helper class. Please sanity check your inputs before using
    /// it.
    /// </summary>
    public class SolutionBuildOutputUtil
    {
        /// <summary>
        /// Retrieves all the Error list message's filepath, Error description, Project path and Column and Line
        /// numbers from Visual Studio.
        /// 
        /// Only 'vsBuildErrorLevel.vsBuildErrorLevelHigh' type messages are returned; anything else
        /// is filtered out.
        /// </summary>
        /// <returns></returns>
        public static IDictionary<string, MessageInfomation> GetErrorList()
        {
            // Keyed by each error item's file name, so every error in one file is gathered into a
            // single MessageInfomation.
            IDictionary<string, MessageInfomation> _errors = new Dictionary<string, MessageInfomation>(1);
            try
            {
                // The DTE service is fetched on each call; when it or its DTE2 application is
                // missing, the empty dictionary is returned without touching the Error List.
                EnvDTE.DTE _dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (_dte != null && _dte.Application as DTE2 != null)
                {
                    ErrorList _errorList = (_dte.Application as DTE2).ToolWindows.ErrorList;
                    //Need to set the ErrorList so that warnings are not displayed and
                    //messages are retrievable.
                    ErrorListDisplayState.SetErrorState(_errorList);

                    // EnvDTE collections are 1-based, so the loop below runs from 1 to the count
                    // inclusive.
                    int _errorCount = _errorList.ErrorItems.Count;

                    if (_errorCount > 0)
                    {
                        for (int _i = 1; _i <= _errorCount; _i++)
                        {
                            // Items below the high error level, such as warnings, are skipped here
                            // even if the filter change did not hide them.
                            if (_errorList.ErrorItems.Item(_i).ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelHigh)
                            {//There is an Error list Item, just up and shove it in the dictionary.
                                string _errorDescription = _errorList.ErrorItems.Item(_i).Description;
                                string _fileName = _errorList.ErrorItems.Item(_i).FileName;
                                string _project = _errorList.ErrorItems.Item(_i).Project;
                                int _lineNumber = _errorList.ErrorItems.Item(_i).Line;
                                int _columnNumber = _errorList.ErrorItems.Item(_i).Column;

                                MessageInfomation _information = null;
                                // TryGetValue leaves _information null when the file has no entry
                                // yet. The first error for a file creates the record and later
                                // ones are appended to it. For example, two errors in a.cs and one
                                // in b.cs give two entries, with the a.cs entry holding two
                                // messages.
                                _errors.TryGetValue(_fileName, out _information);
                                if (_information == null)
                                {
                                    //build a new one
                                    _information = new MessageInfomation(_fileName, MessageInfomation.MessageType.ERROR, _errorDescription, _lineNumber, _columnNumber, _project);
                                    _errors.Add(_fileName, _information);
                                }
                                else
                                {
                                    _information.AddMessage(_errorDescription, _lineNumber, _columnNumber, MessageInfomation.MessageType.ERROR);
                                }
                            }
                        }
                    }
                    //Restore the previous Error List state
                    ErrorListDisplayState.RestoreState(_errorList);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while retreiving Errors List:  " + e.ToString());
                // Partial results are discarded, so a failure returns an empty dictionary rather
                // than a half-filled one.
                _errors.Clear();
            }
            return _errors;
        }


        /// <summary>
        /// Retrieves the distinct project paths of the Error list messages from Visual Studio.
        /// 
        /// Only 'vsBuildErrorLevel.vsBuildErrorLevelHigh' type messages are taken into account; anything else
        /// is filtered out.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetProjectPathsWithErrors()
        {
            List<string> _projectPaths = new List<string>(1);
            try
            {
                EnvDTE.DTE _dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (_dte != null && _dte.Application as DTE2 != null)
                {
                    ErrorList _errorList = (_dte.Application as DTE2).ToolWindows.ErrorList;
                    //Need to set the ErrorList so that warnings are not displayed and
                    //messages are retrievable.
                    ErrorListDisplayState.SetErrorState(_errorList);

                    int _errorCount = _errorList.ErrorItems.Count;

                    if (_errorCount > 0)
                    {
                        for (int _i = 1; _i <= _errorCount; _i++)
                        {
                            if (_errorList.ErrorItems.Item(_i).ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelHigh)
                            {//There is an Error list Item, just up and shove it in the list.
                                string _project = _errorList.ErrorItems.Item(_i).Project;
                                // Contains keeps the list distinct while preserving the order in
                                // which projects first appear. It is a linear search, so the cost
                                // grows with the number of distinct projects.
                                if (!_projectPaths.Contains(_project))
                                {
                                    _projectPaths.Add(_project);
                                }
                            }
                        }
                    }
                    //Restore the previous Error List state
                    ErrorListDisplayState.RestoreState(_errorList);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while retreiving Errors List:  " + e.ToString());
                _projectPaths.Clear();
            }
            return _projectPaths;
        }

        public static List<string> GetOneFileErrorPerProject()
        {
            List<string> _fileErrors = new List<string>(1);
            try
            {
                EnvDTE.DTE _dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (_dte != null && _dte.Application as DTE2 != null)
                {
                    ErrorList _errorList = (_dte.Application as DTE2).ToolWindows.ErrorList;
                    //Need to set the ErrorList so that warnings are not displayed and
                    //messages are retrievable.
                    ErrorListDisplayState.SetErrorState(_errorList);

                    int _errorCount = _errorList.ErrorItems.Count;

                    // Maps each project to the first error file seen for it; later errors in the
                    // same project are ignored by the ContainsKey check below.
                    IDictionary<string, string> _projectErrorFiles = new Dictionary<string, string>(1);   

                    if (_errorCount > 0)
                    {
                        for (int _i = 1; _i <= _errorCount; _i++)
                        {
                            string _project = _errorList.ErrorItems.Item(_i).Project;
                            string _fileName = _errorList.ErrorItems.Item(_i).FileName;
                            // An item is kept only if it is high level, its project has no file
                            // yet and it names a file, so errors without a file do not claim a
                            // project's slot. Example: errors (P1, a.cs), (P1, b.cs), (P2, empty
                            // name) yield only a.cs.
                            if (_errorList.ErrorItems.Item(_i).ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelHigh
                                && !_projectErrorFiles.ContainsKey(_project)
                                && !string.IsNullOrEmpty(_fileName))
                            {
                                _projectErrorFiles.Add(_project, _fileName);
                            }
                        }

                        if (_projectErrorFiles.Count > 0)
                        {
                            _fileErrors.AddRange(_projectErrorFiles.Values);
                        }
                    }
                    //Restore the previous Error List state
                    ErrorListDisplayState.RestoreState(_errorList);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while retreiving Errors List:  " + e.ToString());
                _fileErrors.Clear();
            }
            return _fileErrors;
        }

        /// <summary>
        /// maxCount limits how many Error List positions are examined, not how many paths are
        /// returned: with maxCount 5 only items 1 to 5 are checked, and non-error items or
        /// duplicates among them shrink the result further. Null means the whole list is scanned.
        /// </summary>
        public static List<string> GetFilePathsWithErrors(int? maxCount)
        {
            List<string> _filePaths = new List<string>(1);
            try
            {
                EnvDTE.DTE _dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (_dte != null && _dte.Application as DTE2 != null)
                {
                    ErrorList _errorList = (_dte.Application as DTE2).ToolWindows.ErrorList;
                    //Need to set the ErrorList so that warnings are not displayed and
                    //messages are retrievable.
                    ErrorListDisplayState.SetErrorState(_errorList);

                    int _errorCount = _errorList.ErrorItems.Count;

                    // On an empty list the filters are restored before the early return, keeping
                    // SetErrorState and RestoreState paired.
                    if (_errorCount == 0)
                    {
                        ErrorListDisplayState.RestoreState(_errorList);
                        return _filePaths;
                    }

                    if (maxCount == null)
                    {
                        for (int _i = 1; _i <= _errorCount; _i++)
                        {
                            if (_errorList.ErrorItems.Item(_i).ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelHigh
                                && !string.IsNullOrEmpty(_errorList.ErrorItems.Item(_i).FileName))
                            {//There is an Error list Item, just up and shove it in the list.
                                // Path.GetFullPath normalises the name so one file written two
                                // ways is added once; relative names resolve against the process's
                                // current directory.
                                string _file = Path.GetFullPath(_errorList.ErrorItems.Item(_i).FileName);
                                if (!_filePaths.Contains(_file))
                                {
                                    _filePaths.Add(_file);
                                }
                            }
                        }

                    }
                    else
                    {
                        // _i <= maxCount compares against a nullable int. maxCount is non-null in
                        // this branch, so it acts as a plain upper bound on the index.
                        for (int _i = 1; _i <= _errorCount && _i <= maxCount; _i++)
                        {
                            if (_errorList.ErrorItems.Item(_i).ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelHigh
                                && !string.IsNullOrEmpty(_errorList.ErrorItems.Item(_i).FileName))
                            {//There is an Error list Item, just up and shove it in the list.
                                string _file = Path.GetFullPath(_errorList.ErrorItems.Item(_i).FileName);
                                if (!_filePaths.Contains(_file))
                                {
                                    _filePaths.Add(_file);
                                }
                            }
                        }
                    }
                    //Restore the previous Error List state
                    ErrorListDisplayState.RestoreState(_errorList);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while retreiving Errors List:  " + e.ToString());
                _filePaths.Clear();
            }
            return _filePaths;
        }


        /// <summary>
        /// Saves the Error List's filter flags, forces an errors-only display, and later puts the
        /// saved flags back. The saved values are static, so the whole process holds one saved
        /// state, and a second SetErrorState before RestoreState overwrites it.
        /// </summary>
        class ErrorListDisplayState
        {
            static bool showErrors = true;
            static bool showWarning = false;
            static bool showMessages = false;
            
            public static void SetErrorState(ErrorList errorList)
            {
                if (errorList != null)
                {
                    // Each current flag is saved before it is overwritten, so RestoreState can
                    // return the list to the settings it had before the scan.
                    showErrors = errorList.ShowErrors;
                    errorList.ShowErrors = true;
                    showWarning = errorList.ShowWarnings;
                    errorList.ShowWarnings = false;
                    showMessages = errorList.ShowMessages;
                    errorList.ShowMessages = false;
                }
            }

            public static void RestoreState(ErrorList errorList)
            {
                if (errorList != null)
                {
                    errorList.ShowErrors = showErrors;
                    errorList.ShowWarnings = showWarning;
                    errorList.ShowMessages = showMessages;
                }
                // After restoring, the fields go back to their defaults (errors shown, warnings
                // and messages hidden), so a RestoreState with no preceding SetErrorState applies
                // those defaults.
                showErrors = true;
                showWarning = false;
                showMessages = false;
            }
        }




        /// <summary>
        /// Checks the Error List's current selection without changing its filters. Returns false if
        /// DTE is unavailable, nothing is selected, SelectedItems is not an object array, or an
        /// exception occurs.
        /// </summary>
        public static bool HasAnyErrorItemsSelected()
        {
            try
            {
                EnvDTE.DTE _dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (_dte != null && _dte.Application as DTE2 != null)
                {
                    ErrorList _errorList = (_dte.Application as DTE2).ToolWindows.ErrorList;

                    if (_errorList != null && _errorList.SelectedItems != null)
                    {
                        // The as cast yields null when SelectedItems is not an object array, and
                        // that case counts as an empty selection.
                        object[] _items = _errorList.SelectedItems as object[];
                        return _items != null && _items.Length > 0;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while retreiving selected items from error list:  " + e);
            };
            return false;
        }


        /// <summary>
        /// Builds one tab-separated line per selected ErrorItem (description, file name, line,
        /// column, project) and a comma-separated list of the distinct projects involved. Both
        /// outputs start as empty strings and stay empty if DTE is missing or nothing is selected.
        /// On an exception, whatever was appended before the failure is still returned.
        /// </summary>
        public static void GetMessageFromSelectedElements(out string errorDescription, out string projectList)
        {
            errorDescription = projectList = string.Empty;
            StringBuilder _errorDescription = new StringBuilder();
            StringBuilder _projectList = new StringBuilder();
            try
            {
                EnvDTE.DTE _dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

                if (_dte != null && _dte.Application as DTE2 != null)
                {
                    ErrorList _errorList = (_dte.Application as DTE2).ToolWindows.ErrorList;

                    if (_errorList != null && _errorList.SelectedItems != null)
                    {
                        object[] _items = _errorList.SelectedItems as object[];
                        List<string> _projects = new List<string>(_items.Length);
                        foreach (object _item in _items)
                        {
                            // Selected entries that are not ErrorItem instances are skipped.
                            ErrorItem _errorItem = _item as ErrorItem;
                            if (_errorItem != null)
                            {
                                string _projectName = GetProjectName(_errorItem.Project);
                                if (!_projects.Contains(_projectName))
                                {
                                    _projects.Add(_projectName);
                                    // Each new project is written as a leading space, the name and
                                    // a comma, e.g. " C:\src\App,".
                                    _projectList.Append(string.Format(" {0},", _projectName));
                                }
                                _errorDescription.Append(string.Format("{0}\t{1}\t{2}\t{3}\t{4}\n", _errorItem.Description, GetFileName(_errorItem.FileName), _errorItem.Line, _errorItem.Column, _projectName));
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error while retreiving selected items from error list:  " + e);
            };
            errorDescription = _errorDescription.ToString();
            if (_projectList.Length > 0)
            {
                // Drops the final trailing comma: " A, B," becomes " A, B". The leading space of
                // the first entry is kept.
                projectList = _projectList.ToString(0, _projectList.Length - 1);
            }
        }

        /// <summary>
        /// Returns the text after the last backslash, e.g. C:\src\a.cs gives a.cs. A value without
        /// a backslash is returned unchanged and null becomes an empty string; forward slashes are
        /// not treated as separators.
        /// </summary>
        static string GetFileName(string filePath)
        {
            if (!string.IsNullOrEmpty(filePath) && filePath.IndexOf('\\') != -1)
            {
                return filePath.Substring(filePath.LastIndexOf("\\") + 1);
            }
            return filePath != null ? filePath : string.Empty;
        }


        /// <summary>
        /// Returns the text before the last backslash, e.g. C:\src\App\App.csproj gives C:\src\App.
        /// Values without a backslash are returned as they are and null becomes an empty string.
        /// </summary>
        static string GetProjectName(string projectPath)
        {
            if(!string.IsNullOrEmpty(projectPath) && projectPath.IndexOf('\\') != -1)
            {
                return projectPath.Substring(0, projectPath.LastIndexOf("\\"));
            }
            return projectPath != null ? projectPath : string.Empty;
        }
    }
}
