/*
 * Wraps ScmFolderEntryReport records under the single "folderEntryReports" field.
 */
using com.ibm.team.repository.dtos;
using System.Runtime.Serialization;

namespace com.ibm.team.scm.rich.rest.dto
{
	/// <summary>
	/// One report per requested folder.
	/// </summary>
	[DataContract(Namespace = "com.ibm.team.scm.rich.rest.dto")]
	public class ScmFolderEntryReportList : Value
	{
		/// <summary>
		/// The array is null rather than empty if the field is absent, so check it before
		/// iterating.
		/// </summary>
		[DataMember(Name = "folderEntryReports", Order = 1)]
		public ScmFolderEntryReport[] FolderEntryReports { get; set; }

		public ScmFolderEntryReportList()
            : base()
		{
		}
	}
}
