using com.ibm.team.repository.common;
using System;

namespace com.ibm.team.workitem.common.web.location
{
	/// <summary>
	/// Project locations navigate to a general or project specific page on a server.
	/// 
	/// <para>This location might for example have:</para>
	/// <code> <fmt> <ul> <li>HostName: https://localhost:9443/ccm</li>
	/// <li>RelativeURI: web/projects/Rational%20Method%20Composer-Prozess-Projektbereich#action=newWorkItem</li> </ul> </fmt></code>
	/// 
	/// <para>E.g. the project area "Rational Method Composer-Prozess-Projektbereich" is good for your taste but you want
	/// to start work, then you might use this command to navigate to the normally quite hidden "Create new work item"
	/// page.</para>
	/// 
	/// {@link com.ibm.team.workitem.common.web.location.Location}
	/// </summary>
	public class ProjectLocation : Location
	{
		private readonly string projectAreaName;
		private readonly string[] parameters;
		
		private string actionName;
		private string parameterString = null;

		private readonly string relativeURI;

		public ProjectLocation(ITeamRepository repository, string projectAreaName, string actionName, string[] parameters) 
		: base(repository)
		{
			this.projectAreaName = projectAreaName;
			this.actionName = actionName;
			this.parameters = parameters;
			relativeURI = GetProjectSpecificRelativeURI();
		}

		public string ProjectAreaName
		{
			get { return projectAreaName; }
		}

		public string ActionName
		{
			get { return actionName; }
		}
        

		public string ParameterString
		{
			get { return parameterString ?? String.Empty; }
		}

		public override string RelativeURI
		{
			get { return relativeURI; }
		}

        protected override bool UseResourceName
        {
            get { return false; }
        }

		private string GetProjectSpecificRelativeURI()
		{
			// Without a project area name the link points at the general web page, "web/", instead
			// of a project page.
			string stem = projectAreaName != null ? "web/projects/" : "web/";
			string separator = actionName != null ? "#action=" : String.Empty;
			// The action is dropped when there is no project area, so a null project with an
			// action still gives just "web/" plus the separator.
			actionName = (projectAreaName == null || actionName == null) ? String.Empty : actionName;
			// If the projectAreaName contains spaces, they have to be replaced by the string "%20" to work later
			string escapedProjectAreaName = projectAreaName != null 
										? Uri.EscapeDataString(projectAreaName)
										: projectAreaName;
			string relativeURI = stem + escapedProjectAreaName + separator + actionName;
			// Parameters are appended only for a project link with an action, each prefixed by
			// "&", e.g. {"type=defect","ts=5"} gives "&type=defect&ts=5".
			if (projectAreaName != String.Empty && actionName != String.Empty && parameters != null)
			{
				foreach (string param in parameters)
					parameterString += "&" + param;
				relativeURI += parameterString;
			}
			return relativeURI;
		}
	}
}
