/*
 * Opens a path inside Visual Studio through the service provider passed in.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.utils;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui
{
    class VisualStudioFileOpenUtility : IFileOpenUtility
    {
        IServiceProvider serviceProvider;
        private const String SOLUTION_EXTENSION = ".sln";

        public VisualStudioFileOpenUtility(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public void OpenFile(String path, bool special)
        {
            bool handled = false;
            // Only a special request for a path ending in .sln, in any letter case, is tried as a
            // solution.
            if (special && SOLUTION_EXTENSION.Equals(ResilientPath.GetExtension(path), StringComparison.OrdinalIgnoreCase))
            {
                handled = SolutionUtils.OpenSolution(path);
                // Solution Explorer is shown even when OpenSolution returned false, and the path
                // is then also opened as an ordinary document.
                ScmUtil.OpenSolutionExplorer();
            }
            if (!handled)
            {
                VsShellUtilities.OpenDocument(serviceProvider, path);
            }
        }
    }

}
