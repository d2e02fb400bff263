/*
 * Lets handlers obtain a browser view for given input; the handlers skip loading when it returns
 * null.
 */
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.filebrowser
{
    public interface IRepositoryFileBrowserView
    {

        RepositoryBrowserView GetFileBrowserView(ParmsRepositoryFileBrowser input);

    }
}
