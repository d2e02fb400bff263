using com.ibm.team.repository.common;
using System;

namespace com.ibm.team.workitem.common.web.location
{
	/// <summary>
	/// Resource locations navigate to single pages in a resource identified by an itemNS, ItemTypeName,
	/// ItemID and an optional query.
	/// 
	/// <para>This location might for example have:</para>
	/// <code> <fmt> <ul> <li>HostName: https://localhost:9443/ccm</li>
	/// <li>RelativeURI: resource/itemOid/com.ibm.team.workitem.WorkItem/32
	/// </li> </ul> </fmt></code>
	/// 
	/// <para>The term resource can be replaced by the term item which is currently under development. Work items
	/// which are queried and opened in the queries explorer can be navigated to by this way because of the concept
	/// that every item might have a "virtual path" like "/virtual/com.ibm.team.workitem.query.QueryDescriptor/"
	/// + queryItemId + "/com.ibm.team.workitem.WorkItem/" + @object.getId(). Inside of this "virtual path" the
	/// query provides the features to deliver the overall items.</para>
	/// 
	/// {@link com.ibm.team.workitem.common.web.location.Location}
	/// </summary>
	public class ResourceLocation : Location
	{
		private readonly string itemNS;
		private readonly string itemTypeName;
		private readonly string itemIdPropertyValue;
		private readonly string query;

		public const string SLASH = "/";
		public const string RESOURCE_NS = "resource";

		private readonly string relativeURI;

		public ResourceLocation(ITeamRepository repository, string itemNS, string itemTypeName, 
			string itemIdPropertyValue, string query) 
		: base(repository)
		{
			this.itemNS = itemNS;
			this.itemTypeName = itemTypeName;
			this.itemIdPropertyValue = itemIdPropertyValue;
			this.query = query;
			relativeURI = GetRelativeURI();
		}

		public string ItemNS
        {
            get { return itemNS; }
        }

		public string ItemTypeName
		{
			get { return itemTypeName; }
		}

		public string ItemIdPropertyValue
		{
			get { return itemIdPropertyValue; }
		}

		public string Query
		{
			get { return query ?? String.Empty; }
		}

		public override string RelativeURI
		{
			get { return relativeURI; }
		}

        protected override bool UseResourceName
        {
            get { return true; }
        }

		private string GetRelativeURI()
		{
			// Parts are joined with "/" in a fixed order, e.g.
			// "resource/itemOid/com.ibm.team.workitem.WorkItem/32"; null parts become empty
			// segments.
			string relativeURI = RESOURCE_NS + SLASH + ItemNS + SLASH + ItemTypeName + SLASH + ItemIdPropertyValue;
			// Query reads as empty for null, so a null or empty query adds no "?" suffix.
			if (!String.IsNullOrEmpty(Query))
				relativeURI += "?" + Query;
			return relativeURI;
		}
	}
}
