/*
 * Bundles the inputs of one workspace or stream search: the text, the selection type, the
 * repository, ids to ignore and a progress monitor, set through either constructor or the public
 * setters.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards;
using System.Threading;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
	public class ParmsSearchCriteria {
		public String SearchString { get; set; }
		public SelectionType RadioSelectionType { get; set; }
		public IProgressMonitor Monitor { get; set; }
		public ITeamRepository Repository { get; set; }
		public List<string> ignoreWorkspaces { get; set; } 
		
		/// <summary>
		/// The shorter form passes null for ignoreWorkspaces, so code that reads that list must
		/// allow null.
		/// </summary>
		public ParmsSearchCriteria(String searchCriteria, SelectionType type, ITeamRepository repository, IProgressMonitor monitor) : this(searchCriteria, type, repository, null, monitor) {
		}

		/// <summary>
		/// Stores each argument as given, with no checks, and keeps the caller's ignore list by
		/// reference.
		/// </summary>
		public ParmsSearchCriteria(String searchCriteria, SelectionType type, ITeamRepository repository, List<string> ignoreWorkspaces, IProgressMonitor monitor) {
			this.Repository = repository;
			this.SearchString = searchCriteria;
			this.RadioSelectionType = type;
			this.ignoreWorkspaces = ignoreWorkspaces;
			this.Monitor = monitor;
		}

	}
}
