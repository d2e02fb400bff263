/*
 * Flags for where version identifiers appear (history, intermediate history and repository
 * browser), and whether the full identifier is shown.
 */
namespace com.ibm.team.scm.common
{
    public interface IVersionIdentifierOptions
    {
        bool ShowVersionInHistory
        {
            get;
            set;
        }

        bool ShowVersionInIntermediateHistory
        {
            get;
            set;
        }

        bool ShowVersionInRepositoryBrowser
        {
            get;
            set;
        }

        bool ShowFullVersionId
        {
            get;
            set;
        }
    }
}
