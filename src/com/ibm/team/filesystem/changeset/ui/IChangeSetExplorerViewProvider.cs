namespace com.ibm.team.filesystem.changeset.ui
{
  using com.ibm.team.filesystem.changeset.ui;

  /// <summary>
  /// Provides a ChangeSetExplorerView
  /// </summary>
  public interface IChangeSetExplorerViewProvider
  {

    /// <summary>
    /// Get ChangeSetExplorer view
    /// </summary>
    ChangeSetExplorerView GetChangeSetExplorerView();
  }
}
