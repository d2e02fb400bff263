/*
 * Drag payload for a repository, where the one URL serves as item id, repository URL and
 * description.
 */
namespace com.ibm.team.foundation.ui.dragdrop
{
    using System.Windows.Controls;

    public class RepositoryDragObject : RTCDragObject
    {
        public RepositoryDragObject(string repositoryURL) : base(repositoryURL, repositoryURL, repositoryURL)
        {
        }
    }
}
