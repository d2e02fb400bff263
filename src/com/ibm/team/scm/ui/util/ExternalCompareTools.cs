/*
 * Keeps a fixed list of seven built-in compare-tool preference objects and matches a caller's
 * chosen tool against it by Name. GetList merges the chosen tool into that list. GetDisplayName
 * and GetDefaultTool map the chosen tool back to its built-in entry, or fall back to the chosen
 * tool itself.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.remotefileselectionwizard;

namespace com.ibm.team.scm.ui.util
{
	public class ExternalCompareTools
	{
		/// <summary>
		/// These are shared static instances. Their order is the order GetList returns, and their
		/// Name values are the keys every lookup matches on.
		/// </summary>
		private static IExternalCompareTool[] defaultList = new IExternalCompareTool[] {
						new CustomToolPreferences(), new BeyondComparePreferences(), new KDiff3Preferences(), new DiffMergePreferences(), new P4MergeComparePreferences(),
						new WinMergePreferences(), new ClearCaseMergePreferences()
					};
		
		/// <summary>
		/// If the chosen tool's Name equals the third entry's, the result is the seven entries with
		/// the chosen object in third place. If no Name matches, the result is the seven defaults
		/// followed by the chosen tool as an eighth item.
		/// </summary>
		public static IList<IExternalCompareTool> GetList(IExternalCompareTool selectedTool)
		{
			List<IExternalCompareTool> finalList = new List<IExternalCompareTool>();
			bool usedSelected = false;
			foreach(IExternalCompareTool tool in defaultList)
			{
				if(tool.Name == selectedTool.Name)
				{
					finalList.Add(selectedTool);
					usedSelected = true;
				}
				else
				{
					finalList.Add(tool);
				}
			}
			if(!usedSelected)
			{
				finalList.Add(selectedTool);
			}
			return finalList;	
		}
		
		public static string GetDisplayName(IExternalCompareTool selectedTool)
		{
			foreach(IExternalCompareTool tool in defaultList)
			{
				if(tool.Name == selectedTool.Name)
				{
					return tool.DisplayName;
				}
			}
			// return selected if list doesn't contain it
			return selectedTool.Name;
		}
		
		public static IExternalCompareTool GetDefaultTool(IExternalCompareTool selectedTool)
		{
			foreach(IExternalCompareTool tool in defaultList)
			{
				if(tool.Name == selectedTool.Name)
				{
					return tool;
				}
			}
			// return selected if list doesn't contain it
			return selectedTool;
		}
	}
}
