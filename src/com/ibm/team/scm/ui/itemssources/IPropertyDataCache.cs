using com.ibm.team.scm.ui.jazzproperties;

namespace com.ibm.team.scm.ui.itemssources
{
    /// <summary>
    /// Caches property edits until ApplyChanges applies them or ClearChanges discards them.
    /// </summary>
    public interface IPropertyDataCache
    {
        string FullPath { get; }
        // Top level Container to make UI Layer easier to manage
        ResourcePropertyData ResourceProps { get; }
        FilePropertyData FileProps { get; }
        SymlinkPropertyData SymlinkProps { get; }
        // Calls to manage changes, methods for cleanup of garbage spawned by Discard button
        void SetExecutable( bool isExecutable );
        void SetMimeType( string mimeType );
        void SetDelimiter( LineDelimiterType delimType );
        void SetEncoding( string encoding );
        void SetUserProperties( PropertyDictionary userProps );
        void SetType( string type );
        void MarkDirty();
        void ApplyChanges();
        void ClearChanges();
    }
}
