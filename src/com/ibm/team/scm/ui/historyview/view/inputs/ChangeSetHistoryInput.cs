/*
 * Declares an empty internal class with only a no-argument constructor.
 */
namespace com.ibm.team.scm.ui.historyview.view.inputs {
  class ChangeSetHistoryInput {
    public ChangeSetHistoryInput() {
    }
  }
}
