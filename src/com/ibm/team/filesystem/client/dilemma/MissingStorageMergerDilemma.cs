/*
 * Supplies a storage-merger dilemma handler whose general instruction is cancel. Each read of
 * DefaultInstance builds a new handler and stores it in the static field, so a change a caller
 * makes to one handler doesn't reach the next read.
 */
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.client.dilemma
{
	/*
	 * Supports responding to MissingStorageMergerDilemma
	 */
	public class MissingStorageMergerDilemma
	{
		
		private static ParmsMissingStorageMergerDilemmaHandler missingStorageMergerDH;
		public const string GENERAL_CONTENT_TYPE = "org.eclipse.core.runtime.text";
		
		public static ParmsMissingStorageMergerDilemmaHandler DefaultInstance {
			get{
				missingStorageMergerDH = new ParmsMissingStorageMergerDilemmaHandler();
				missingStorageMergerDH.generalStorageMergerInstruction = "cancel";
				return missingStorageMergerDH;
			}
		}
	}
}
