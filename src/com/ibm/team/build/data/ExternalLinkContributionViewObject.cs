/*
 * Presents a build result's external-link contributions as a tab. Its Value is a count caption,
 * and its Links list is rebuilt from the contribution wrappers on each UpdateData call, which
 * raises a Links change notification so bound views refresh. Two static helpers return the Name or
 * the URL of a single selected link.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;

namespace com.ibm.team.build.data
{
	public class ExternalLinkContributionViewObject : BuildContributionViewObject, INotifyPropertyChanged
	{
		public List<URLItem> _links;

		public List<URLItem> Links
		{
			get
			{
				return _links;
			}
			set
			{
				this._links = value;
				OnPropertyChanged("Links");

			}
		}

		public ExternalLinkContributionViewObject(List<BuildResultContributionWrapper> wrappers, ClickHandler handler)
			: base(wrappers, handler, BuildResultContributionType.Externallink, BuildContributionViewObjectStatus.None)
		{
			Name = BuildUIResources.ExternalLinksTab;

			// A count above one takes the plural resource, so 3 gives "3 " plus the plural text,
			// while 1 and also 0 take the singular text.
			Value = wrappers.Count.ToString() + (wrappers.Count > 1 ? " " + BuildUIResources.BuildResultEditorLinks
				: " " + BuildUIResources.BuildResultEditorLink);
		}

		public void UpdateData(List<BuildResultContributionWrapper> wrappers)
		{
			m_contributorWrappers = wrappers;
			// populateLinks assigns _links directly, so the Links change notification is
			// raised here.
			populateLinks();
			OnPropertyChanged("Links");

			Value = wrappers.Count.ToString() + (wrappers.Count > 1 ? " " + BuildUIResources.BuildResultEditorLinks
				: " " + BuildUIResources.BuildResultEditorLink);
		}

		private void populateLinks()
		{
			//Defect #169022 - not reinitializing the links will cause the list in later editor builds
			//to show links which were previously populated in this instance.
			_links = new List<URLItem>();

			// Each wrapper yields one link with no click handler, in wrapper order.
			foreach (BuildResultContributionWrapper brWrapper in m_contributorWrappers)
			{
				_links.Add(new URLItem(brWrapper.Label, brWrapper.GetUrlPropVal(), null, URLType.GeneralURI));
			}
		}
		public static string getCopyString(IList selectedItems)
		{
			// Anything other than exactly one selected item yields an empty string; getURL applies
			// the same rule.
			if (selectedItems == null || selectedItems.Count != 1)
			{
				return String.Empty;
			}
			return (selectedItems[0] as URLItem).Name;
		}

		public static string getURL(IList selectedItems)
		{
			if (selectedItems == null || selectedItems.Count != 1)
			{
				return String.Empty;
			}
			return (selectedItems[0] as URLItem).URL;
		}
	}
}
