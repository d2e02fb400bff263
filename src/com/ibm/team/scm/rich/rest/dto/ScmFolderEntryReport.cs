/*
 * Holds the "entries" array of ScmFolderEntry records for one folder.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
	/// <summary>
	/// Entries of one folder.
	/// </summary>
	[DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
	public class ScmFolderEntryReport : Value
	{
		/// <summary>
		/// Null when the server sends no entries field, so check it before iterating.
		/// </summary>
		[DataMember(Name = "entries", Order = 1)]
		public ScmFolderEntry[] Entries { get; set; }

		public ScmFolderEntryReport()
			: base()
		{
		}
	}
}
