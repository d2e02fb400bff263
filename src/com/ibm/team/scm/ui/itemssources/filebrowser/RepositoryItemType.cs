/*
 * Repository item kinds: workspace, component, snapshot, baseline, folder, file, symbolic link or
 * unknown.
 */
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
	public enum RepositoryItemType
	{
        WORKSPACE,
        COMPONENT,
        SNAPSHOT,
        BASELINE,
        FOLDER,
        FILE,
        SYM_LINK,
        UNKNOWN
	}
}
