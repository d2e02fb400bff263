/*
 * Callback type for requests to open a document.
 */
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.standalone
{
    public delegate void OpenDocumentHandler(object sender, DocumentArgs args);
}
