/*
 * Joins external compare tool and configuration settings, and adds PreOpen and Save hooks.
 */
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.common
{
	public interface IExternalCompareOptions : IExternalCompareTool, IExternalCompareConfiguration
	{
		void PreOpen();

		void Save();
	}
}
