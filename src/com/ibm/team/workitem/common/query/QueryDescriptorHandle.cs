using com.ibm.team.process.common;

namespace com.ibm.team.workitem.common.query
{
	/// <summary>
	/// A QueryDescriptorHandle object, which is the same kind of object as the QueryDescriptor object
	/// on the server side. It provides the reference of a query item by the reference of an item id
	/// and is usually cached in the shared query identifiers list adapter. As a shared query is updatable,
	/// the lookup method of the shared query identifiers list adapter identifies the update state
	/// by checking the modified date of the query, in which the query is cached and the given queryId.
	/// </summary>
	/// <remarks>
	/// <seealso cref="QueryDescriptor"/>
	/// </remarks>
	public class QueryDescriptorHandle
	{
		/// <summary>
		/// Both values are fixed at construction; the handle holds only the item id and its owning
		/// project area.
		/// </summary>
		private readonly string queryItemId;
		private readonly ProjectAreaWorkingCopy projectArea;
		
		public string ItemId
		{
			get { return queryItemId; }
		}

		public ProjectAreaWorkingCopy ProjectArea
		{
			get { return projectArea; }
		}

		public QueryDescriptorHandle(string queryItemId, ProjectAreaWorkingCopy projectArea)
		{
			this.queryItemId = queryItemId;
			this.projectArea = projectArea;
		}
	}
}
