/*
 * Runs the ignore and unignore commands and writes .jazzignore files from a set of patterns.
 * Ignore and Unignore both look up the directory's resource properties on an OperationRunner
 * behind a progress dialog, and they act only inside its completion callback. They act only when
 * the directory is shared and its repository is logged in. Ignore asks the user for patterns
 * before the lookup, and Unignore asks after it. CreateIgnoreFiles groups patterns by target
 * directory and rewrites one .jazzignore per existing directory using the GLOBAL_TEXT header and
 * GetText formatting. It then deletes every other .jazzignore under the share roots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.util
{
	public class IgnoreUnignoreUtility
	{
		/// <summary>
		/// This name is used both for each written file and as the search pattern for stale ones,
		/// so writing and deleting agree on which files they handle.
		/// </summary>
		private const string JAZZIGNORE_FILE = ".jazzignore";
		
		/// <summary>
		/// Nothing runs unless the dialog returns true. The dialog's NewPatterns are what gets
		/// applied, while IgnoredFiles is used only for the pending-changes confirmation.
		/// </summary>
		public static void Ignore(string sandbox, string sharedir, IList<string> selectedFiles)
		{
			// get user input
			string[] selectedFilesArray = new string[selectedFiles.Count];
			selectedFiles.CopyTo(selectedFilesArray, 0);
			
			IgnoreListWindow ignoreDialog = new IgnoreListWindow(sandbox, sharedir, selectedFilesArray);
			WPFUtil.ParentToWin32Window(ignoreDialog);
			WPFUtil.ShowModalDialog(ignoreDialog);
			if(ignoreDialog.DialogResult == true)
			{
				IList<Pattern> ignorePatterns = ignoreDialog.NewPatterns;
				IList<string> ignoreFiles = ignoreDialog.IgnoredFiles;
				
				// do work
				ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.IGNORE);
				OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> resourcePropertiesRunner =
					new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressMonitor);
				// The delegate receives a cancel flag, an error or the properties. A cancelled run
				// ends silently, and so does a directory that is not shared.
				resourcePropertiesRunner.Run(FilesystemUtil.DoGetResourceProperties,
				                             new FilesystemUtil.GetResourcePropertiesArgs(sandbox, sharedir),
				                             delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
				                             {
				                             	if (isCancelled)
				                             	{
				                             		return;
				                             	}
				                             	if (error != null)
				                             	{
				                             		// An out-of-sync workspace gets its own warning
				                             		// instead of the generic error report.
				                             		if (error is WorkspaceOutofSyncException)
				                             		{
				                             			FilesystemUtil.WarnOutOfSyncWorkspaces((WorkspaceOutofSyncException)error);
				                             			return;
				                             		}
				                             		ExceptionHandler.Handle(
				                             			SCMUILibraryResources.IGNORE,
				                             			SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
				                             		return;
				                             	}
				                             	if (properties.Shared)
				                             	{
				                             		string repositoryURL = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
				                             		// Dispatcher.CurrentDispatcher here is taken on
				                             		// whatever thread runs this callback.
				                             		ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repositoryURL);
				                             		if(CommonLoginUtils.IsRepoLoggedIn(repo))
				                             		{
					                             		// If the user declines the confirmation for the
					                             		// files being ignored, no patterns are written.
					                             		if (!PreferencesUtil.ConfirmPendingChanges(ignoreFiles))
					                             		{
					                             			return;
					                             		}
					                             		string ignoreContextItemId = properties.Share.ContextItemId;
					                             		FilesystemUtil.IgnoreWithProgress(sandbox, repositoryURL, ignoreContextItemId, ignorePatterns);
				                             		}
				                             	}
				                             });
			}
		}
		
		/// <summary>
		/// Unlike Ignore, the selection dialog opens only after the lookup succeeds, the directory
		/// is shared and the repository is logged in. A failed or cancelled lookup therefore shows
		/// no dialog at all.
		/// </summary>
		public static void Unignore(string sandbox, string shareDir, IList<string> selectedFiles)
		{
			ProgressMonitorDialog progressMonitor = new ProgressMonitorDialog(null, SCMUILibraryResources.UPDATING_IGNORES);
			OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> resourcePropertiesRunner =
				new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(progressMonitor);
			resourcePropertiesRunner.Run(FilesystemUtil.DoGetResourceProperties,
			                             new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir),
			                             delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
			                             {
			                             	if (isCancelled)
			                             	{
			                             		return;
			                             	}
			                             	if (error != null)
			                             	{
			                             		if (error is WorkspaceOutofSyncException)
			                             		{
			                             			FilesystemUtil.WarnOutOfSyncWorkspaces((WorkspaceOutofSyncException)error);
			                             			return;
			                             		}
			                             		// This error is reported under the same IGNORE title
			                             		// that the Ignore command uses.
			                             		ExceptionHandler.Handle(
			                             			SCMUILibraryResources.IGNORE,
			                             			SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
			                             		return;
			                             	}
			                             	if (properties.Shared)
			                             	{
			                             		string repositoryURL = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
				                             	ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repositoryURL);
			                             		if(CommonLoginUtils.IsRepoLoggedIn(repo))
			                             		{
				                             		string[] selectedFilesArray = new string[selectedFiles.Count];
								                    selectedFiles.CopyTo(selectedFilesArray, 0);
				
					                             	// get user input
				                             		UnIgnoreListWindow ignoreDialog = new UnIgnoreListWindow(sandbox, shareDir, selectedFilesArray);
													WPFUtil.ParentToWin32Window(ignoreDialog);
													WPFUtil.ShowModalDialog(ignoreDialog);
													if(ignoreDialog.DialogResult == true)
													{
														IList<JazzIgnoreRuleDTO> ignorePatterns = ignoreDialog.IgnoreRuleList;
														// Confirming the dialog with no rules chosen makes
														// no call.
														if(ignorePatterns.Count > 0)
														{
															FilesystemUtil.UnIgnoreWithProgress(sandbox, selectedFiles, ignorePatterns);
														}
													}
			                             		}
			                             	}
			                             });
		}
		
		/// <summary>
		/// Builds one ignore file per target directory. listOfShareRoots serves both to lift
		/// project-global patterns to their root and to bound the search for files to delete. With
		/// an empty pattern list nothing is written, and every .jazzignore under each root is
		/// deleted.
		/// </summary>
		public static void CreateIgnoreFiles(List<Pattern> patterns, IList<string> listOfShareRoots)
		{
			// sort ignores into working directories (hash)
			Hashtable allIgnores = new Hashtable();
			foreach(Pattern p in patterns)
			{
				string workingDir = p.Directory;
				// convert globals to project root
				if(p.Scope == "project-global")
				{
					foreach(string root in listOfShareRoots)
					{
						if(ResilientPath.IsSameOrChildOf(p.Directory, root))
						{
							workingDir = root;
						}	
					}
				}
				
				// try consolidating workdirs; fix problems such as different capitialization
				foreach(string key in allIgnores.Keys)
				{
					if(ResilientPath.Equals(key, workingDir))
					{
						workingDir = key;
						break;
					}
				}	
				if(!allIgnores.Contains(workingDir))
				{
					allIgnores[workingDir] = new ArrayList();
				}
				((ArrayList)allIgnores[workingDir]).Add(p);
			}
			
			// write the .jazzignore file of each working directory
			foreach(string workingDir in allIgnores.Keys)
			{
				// do not add file to directories that don't exist
				if(ResilientPath.Exists(workingDir))
				{
					// allignore txt
					string ignoreText = GLOBAL_TEXT;
					ArrayList ignoreGroups  = (ArrayList)allIgnores[workingDir];
					HashSet<string> directoryRecursiveIncluding = new HashSet<string>();
					HashSet<string> directoryIncluding = new HashSet<string>();
					// project-global and directory-recursive patterns both go to
					// core.ignore.recursive, and every other scope goes to core.ignore. The sets
					// drop duplicate names within one directory.
					foreach(Pattern p in ignoreGroups)
					{
						if(p.Scope == "project-global" || p.Scope == "directory-recursive")
						{
							directoryRecursiveIncluding.Add(p.Name);
						}
						else
						{
							directoryIncluding.Add(p.Name);
						}
					}

					// With recursive names {bin} and no plain names, the output is four lines. The
					// first is core.ignore.recursive= followed by a space and a backslash, then a
					// tab-indented {bin} line, then a blank line, and last core.ignore= with only
					// a trailing space.
					ignoreText += "core.ignore.recursive=";
					ignoreText += GetText(directoryRecursiveIncluding);
					ignoreText += "\n\n";
					ignoreText += "core.ignore=";
					ignoreText += GetText(directoryIncluding);
					
					// add lines
					using(StreamWriter outfile = new StreamWriter(ResilientPath.Combine(workingDir, JAZZIGNORE_FILE)))
					{
						// Re-reading the text line by line turns each \n into the newline
						// WriteLine emits, and the final line is written without one, so the file
						// does not end in a newline.
						StringReader tmpReader = new StringReader(ignoreText);
						string line = tmpReader.ReadLine();
						string tmp = null;
						while(line != null)
						{
							tmp = tmpReader.ReadLine();
							if(tmp != null)
							{
								outfile.WriteLine(line);
							}
							else
							{
								// remove last newlines
								outfile.Write(line);
							}
							line = tmp;
						}
					}
				}
			}
			
			// delete .jazzignore files not included in allIgnores
			foreach (string shareRoot in listOfShareRoots) 
			{
				// Directory.GetFiles throws if a share root does not exist. It searches every
				// subdirectory, so it also finds the files just written.
				string[] projectIgnores = Directory.GetFiles(shareRoot, JAZZIGNORE_FILE, SearchOption.AllDirectories);
				foreach(string perProjectIgnore in projectIgnores)
				{
					string dir = ResilientPath.GetDirectoryName(perProjectIgnore);
					// try consolidating workdirs; fix problems such as different capitialization
					foreach(string key in allIgnores.Keys)
					{
						if(ResilientPath.Equals(key, dir))
						{
							dir = key;
							break;
						}
					}
						
					// A file is deleted only when its directory matches no key, so files just
					// written, whose directories are keys, are kept.
					if(!allIgnores.Contains(dir))
					{
						File.Delete(perProjectIgnore);
					}
				}
			}
		}
		
		/// <summary>
		/// This header is placed at the top of every generated file. It ends in an empty line, so
		/// the property lines start after a blank line.
		/// </summary>
		public const string GLOBAL_TEXT = "### Jazz Ignore 0\n" +
			"# Ignored files and folders will not be committed, but may be modified during \n" +
			"# accept or update.  \n" +
			"# - Ignore properties should contain a space separated list of filename patterns.  \n" +
			"# - Each pattern is case sensitive and surrounded by braces ('{' and '}').  \n" +
			"# - \"*\" matches zero or more characters.  \n" +
			"# - \"?\" matches a single character.  \n" +
			"# - The pattern list may be split across lines by ending the line with a \n" +
			"#     backslash and starting the next line with a tab.  \n" +
			"# - Patterns in core.ignore prevent matching resources in the same \n" +
			"#     directory from being committed.  \n" +
			"# - Patterns in core.ignore.recursive matching resources in the current \n" +
			"#     directory and all subdirectories from being committed.  \n" +
			"# - The default value of core.ignore.recursive is *.class \n" +
			"# - The default value for core.ignore is bin \n" +
			"# \n" +
			"# To ignore shell scripts and hidden files in this subtree: \n" +
			"#     e.g: core.ignore.recursive = {*.sh} {\\.*} \n" +
			"# \n" +
			"# To ignore resources named 'bin' in the current directory (but allow \n" +
			"#  them in any sub directorybelow): \n" +
			"#     e.g: core.ignore = {bin} \n" +
			"# \n" +
			"# NOTE: modifying ignore files will not change the ignore status of \n" +
			"#     Eclipse derived resources.\n" +
			"\n";
		
		/// <summary>
		/// Formats names as a continuation list: each item adds a space, a backslash, a newline, a
		/// tab and the item in braces. The result always ends in a space, so an empty set yields
		/// just one space. Items appear in the set's enumeration order.
		/// </summary>
		private static string GetText(HashSet<string> list)
		{
			string text = string.Empty;
			if(list.Count > 0)
			{
				foreach(string item in list)
				{
					text += " \\\n";
					text += "\t" + "{" + item + "}";
				}
			}
			text += " ";
			return text;
		}
	}
}
