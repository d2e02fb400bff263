using System;
using System.Collections.Generic;
using System.Text;
using com.ibm.team.scm.ui.graphicalbaseline;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// Keeps one component's history graph view. It loads the view once from preferences, builds
    /// the editor URL from it, reads it back from visited URLs and saves it.
    /// </summary>
    class HistoryGraphManager
    {
        /*
         * The following variables maintain the graph for remembering
         * the Graphical BL existing at the time of editor load.
         */
        private bool graphFetched = false;
        private HistoryGraph graph;
        private HistoryGraphPreferencePersistenceManager prefsManager = null;
        private GraphicalBaselineInput data;

        internal HistoryGraphManager( GraphicalBaselineInput _data )
        {
            data = _data;
        }

        /// <summary>
        /// Preferences are read only on the first call. A null result is cached too, so later calls
        /// return null until UpdateHistoryGraph creates a graph.
        /// </summary>
        internal HistoryGraph GetHistoryGraph()
        {
            if ( !graphFetched )
            {
                if ( prefsManager == null )
                {
                    prefsManager =
                        new HistoryGraphPreferencePersistenceManager();
                }

                graph = prefsManager.GetHistoryGraph(
                    data.Repository.RepositoryId,
                    data.ComponentId );

                graphFetched = true;
            }

            return graph;
        }

        /// <summary>
        /// Builds &lt;repository
        /// URI&gt;ShowGraphicalBaselines#componentId=...&amp;contextId=...&amp;extras, in the order
        /// UpdateHistoryGraph parses. Example: saved contexts a,b, input contexts b,c and extras
        /// x=1,y=2 give "#componentId=C&amp;contextId=a,b,c&amp;x=1&amp;y=2".
        /// </summary>
        internal string FormURL( GraphicalBaselineInput input, bool debug )
        {
            // If we have received a URL for the editor, load the editor
            // as per that URL.
            if ( !String.IsNullOrEmpty( input.Url ) )
            {
                return input.Url;
            }

            // Try and fetch the graph from the preferences.
            GetHistoryGraph();

            // If graph is not yet stored in preferences, then just load a
            // normal editor.
            if ( graph == null )
            {
                return GraphicalBaselineUtil.GetURL( input, debug );
            }

            // Properly form the URL of the editor that will consider as much
            // history as was decided by the user in the original editor.
            StringBuilder builder = new StringBuilder(
                input.Repository.ConnectionInfo.RepositoryURI );

            builder.Append( "ShowGraphicalBaselines" );

            builder.Append( "#componentId=" );
            builder.Append( input.ComponentId );

            if ( graph.ContextIds.Count > 0 )
            {
                builder.Append( "&contextId=" );
                StringBuilder contextIds = new StringBuilder();

                List<String> contexts = new List<String>();
                contexts.AddRange( graph.ContextIds );
                // Saved contexts come first. Input contexts are added only when not already
                // present, so no id is listed twice.
                foreach ( String contextId in input.ContextIds )
                {
                    if ( !graph.ContextIds.Contains( contextId ) )
                    {
                        contexts.Add( contextId );
                    }
                }

                contextIds.Append( String.Join( ",", contexts ) );
                builder.Append( contextIds );
            }

            if ( graph.ExtraParams != null && graph.ExtraParams.Count > 0 )
            {
                StringBuilder extraParams = new StringBuilder( "&" );
                extraParams.Append(
                    String.Join( "&", graph.ExtraParams ) );
                builder.Append( extraParams );
            }

            return builder.ToString();
        }

        /// <summary>
        /// Returns false and changes nothing when not forced and the URL equals the one the editor
        /// was opened with.
        /// </summary>
        internal bool UpdateHistoryGraph(
            string url, bool forceUpdate )
        {
            if ( !forceUpdate && url.Equals( data.Url ) )
            {
                return false;
            }

            string[] urlSplit = url.Contains( "#" ) ? url.Split( '#' )[1].Split( '&' ) : new string[0];
            if ( urlSplit.Length < 2 || urlSplit[1].Split( '=' ).Length < 2 )
            {
                return false;
            }

            if ( graph == null )
            {
                graph = new HistoryGraph();
            }

            // Repository and component come from the current data, so UpdateData must run before
            // this when the input changes.
            graph.RepositoryId = data.Repository.RepositoryId;
            graph.ComponentId = data.ComponentId;
            // Expects the fragment to hold componentId first and contextId second, as FormURL
            // writes it. A URL without '#' or with fewer than two '&' parts returns false
            // above and changes nothing.
            string[] contextIds = urlSplit[1].Split( '=' )[1].Split( ',' );
            graph.ContextIds = new List<String>();
            graph.ContextIds.AddRange( contextIds );
            if ( urlSplit.Length > 2 )
            {
                graph.ExtraParams = new List<String>();
                for ( int i = 2; i < urlSplit.Length; i++ )
                {
                    graph.ExtraParams.Add( urlSplit[i] );
                }
            }
            else if ( graph.ExtraParams != null )
            {
                graph.ExtraParams.Clear();
            }

            return true;
        }

        internal void PersistHistoryGraph()
        {
            if ( prefsManager == null )
            {
                prefsManager =
                    new HistoryGraphPreferencePersistenceManager();
            }

            // The graph is staged first and then written by Save.
            prefsManager.SaveHistoryGraph( graph );
            prefsManager.Save();
        }

        internal void UpdateData( GraphicalBaselineInput _data )
        {
            data = _data;
        }
    }

}
