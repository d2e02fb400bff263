/*
 * Static entry point that starts annotation of a file by forwarding the wrapper, path and remote
 * flag to AnnotationUtils.Instance.BeginAnnotate, passing null for the other two arguments.
 */
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.repository.common;

namespace  com.ibm.team.scm.ui.testhelper
{
	public class AnnotationTestHelper
	{
        public static void InvokeAnnotate(FileItemWrapper wrapper, string filePath, bool isRemoteFile) {
            AnnotationUtils.Instance.BeginAnnotate(null,wrapper, filePath, isRemoteFile, null);
        }
	}
}
